namespace Sytadex.Nsi.Api.Model.Dto.BidComment;

/// <summary>
/// Комментарий к заявке.
/// </summary>
public class BidComment
{
    /// <summary>
    /// Поле идентификатора
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Идентификатор заявки
    /// </summary>
    public int BidId { get; set; }

    /// <summary>
    /// Идентификатор автора
    /// </summary>
    public Guid AuthorId { get; set; }

    /// <summary>
    /// ФИО автора
    /// </summary>
    public string? AuthorFullName { get; set; }

    /// <summary>
    /// Дата и время создания
    /// </summary>
    public DateTimeOffset CreateDate { get; set; }

    /// <summary>
    /// Текст комментария
    /// </summary>
    public string? Message { get; set; }
}
