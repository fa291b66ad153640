using Sytadex.Nsi.Api.Model.Dto.BidComment;

namespace Sytadex.Nsi.Api.Model.Dto.CounterpartyBid;

/// <summary>
/// Отклонение заявки на внесение контрагента.
/// </summary>
public class CounterpartyBidReject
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
