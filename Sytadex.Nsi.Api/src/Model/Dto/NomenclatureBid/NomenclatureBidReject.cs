using Sytadex.Nsi.Api.Model.Dto.BidComment;

namespace Sytadex.Nsi.Api.Model.Dto.NomenclatureBid;

/// <summary>
/// Отклонение заявки на внесение позиции номенклатуры.
/// </summary>
public class NomenclatureBidReject
{
    /// <summary>
    /// Идентификатор нового состояния заявки
    /// </summary>
    public int StateId { get; set; }

    /// <summary>
    /// Комментарий к отклонению
    /// </summary>
    public BidCommentSave Comment { get; set; } = null!;
}
