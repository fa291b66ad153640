namespace Sytadex.Nsi.Domain.Entities;

/// <summary>
/// Отметка о записи справочника МИС, внесенной вручную.
/// </summary>
public class RefbookManualRecordEntity
{
    /// <summary>
    /// Идентификатор.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Идентификатор справочника.
    /// </summary>
    public int RefbookId { get; set; }

    /// <summary>
    /// Справочник.
    /// </summary>
    public RefbookEntity Refbook { get; set; } = null!;

    /// <summary>
    /// Идентификатор записи справочника.
    /// </summary>
    public int RecordId { get; set; }
}
