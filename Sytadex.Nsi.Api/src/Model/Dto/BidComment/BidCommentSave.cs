namespace Sytadex.Nsi.Api.Model.Dto.BidComment;

/// <summary>
/// Модель сохранения комментария к заявке; дату создания задает сервис.
/// </summary>
public class BidCommentSave
{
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
    /// Текст комментария
    /// </summary>
    public string? Message { get; set; }
}
