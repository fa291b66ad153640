namespace Sytadex.Nsi.Domain.Entities;

/// <summary>
/// Группа пакетов экспорта.
/// </summary>
public class ExportPackageGroupEntity
{
    /// <summary>
    /// Идентификатор.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Наименование.
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// Пакеты группы.
    /// </summary>
    public List<ExportPackageEntity> Packages { get; set; } = new();

    /// <summary>
    /// Справочники группы.
    /// </summary>
    public List<ExportPackageGroupRefbookEntity> ExportPackageGroupRefbooks { get; set; } = new();
}
