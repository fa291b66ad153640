namespace Sytadex.Nsi.Domain.Entities;

/// <summary>
/// Справочник в группе пакетов экспорта.
/// </summary>
public class ExportPackageGroupRefbookEntity
{
    /// <summary>
    /// Идентификатор.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Идентификатор группы пакетов.
    /// </summary>
    public int ExportPackageGroupId { get; set; }

    /// <summary>
    /// Группа пакетов.
    /// </summary>
    public ExportPackageGroupEntity ExportPackageGroup { get; set; } = null!;

    /// <summary>
    /// Идентификатор справочника.
    /// </summary>
    public int RefbookId { get; set; }

    /// <summary>
    /// Справочник.
    /// </summary>
    public RefbookEntity Refbook { get; set; } = null!;
}
