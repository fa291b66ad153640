namespace Sytadex.Nsi.Api.Model.Domain;

/// <summary>
/// Представляет заявку на внесение записи в справочник.
/// </summary>
public class BidEntity
{
    /// <summary>
    /// Возвращает или задает уникальный идентификатор объекта.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор автора заявки.
    /// </summary>
    public Guid AuthorId { get; set; }

    /// <summary>
    /// Возвращает или задает ФИО автора заявки.
    /// </summary>
    public string? AuthorFullName { get; set; }

    /// <summary>
    /// Возвращает или задает наименование организации автора.
    /// </summary>
    public string? AuthorOrganizationName { get; set; }

    /// <summary>
    /// Возвращает или задает ОГРН организации автора.
    /// </summary>
    public string? AuthorOrganizationOgrn { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор состояния заявки.
    /// </summary>
    public int BidStateId { get; set; }

    /// <summary>
    /// Возвращает или задает состояние заявки.
    /// </summary>
    public BidStateEntity BidState { get; set; } = null!;

    /// <summary>
    /// Возвращает или задает дату и время создания заявки.
    /// </summary>
    public DateTimeOffset CreateDate { get; set; }

    /// <summary>
    /// Возвращает или задает код региона.
    /// </summary>
    public string? RegionCode { get; set; }

    /// <summary>
    /// Возвращает или задает комментарии к заявке.
    /// </summary>
    public List<BidCommentEntity> Comments { get; set; } = [];
}
