namespace Sytadex.Nsi.Api.Model.Domain;

/// <summary>
/// Представляет комментарий к заявке.
/// </summary>
public class BidCommentEntity
{
    /// <summary>
    /// Возвращает или задает уникальный идентификатор объекта.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор автора комментария.
    /// </summary>
    public Guid AuthorId { get; set; }

    /// <summary>
    /// Возвращает или задает ФИО автора комментария.
    /// </summary>
    public string? AuthorFullName { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор заявки.
    /// </summary>
    public int BidId { get; set; }

    /// <summary>
    /// Возвращает или задает заявку.
    /// </summary>
    public BidEntity Bid { get; set; } = null!;

    /// <summary>
    /// Возвращает или задает дату и время создания комментария.
    /// </summary>
    public DateTimeOffset CreateDate { get; set; }

    /// <summary>
    /// Возвращает или задает текст комментария.
    /// </summary>
    public string? Message { get; set; }
}
