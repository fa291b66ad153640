using Sytadex.Nsi.Api.Model.Dto.BidState;

namespace Sytadex.Nsi.Api.Model.Dto.Bid;

/// <summary>
/// Заявка на внесение записи в справочник.
/// </summary>
public class Bid
{
    /// <summary>
    /// Поле идентификатора
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Идентификатор автора заявки
    /// </summary>
    public Guid AuthorId { get; set; }

    /// <summary>
    /// ФИО автора заявки
    /// </summary>
    public string? AuthorFullName { get; set; }

    /// <summary>
    /// Наименование организации автора
    /// </summary>
    public string? AuthorOrganizationName { get; set; }

    /// <summary>
    /// ОГРН организации автора
    /// </summary>
    public string? AuthorOrganizationOgrn { get; set; }

    /// <summary>
    /// Идентификатор состояния заявки
    /// </summary>
    public int BidStateId { get; set; }

    /// <summary>
    /// Состояние заявки
    /// </summary>
    public BidStateShort? BidState { get; set; }

    /// <summary>
    /// Дата и время создания
    /// </summary>
    public DateTimeOffset CreateDate { get; set; }

    /// <summary>
    /// Код региона
    /// </summary>
    public string? RegionCode { get; set; }

    /// <summary>
    /// Последний комментарий к заявке
    /// </summary>
    public BidComment.BidComment? LastComment { get; set; }
}
