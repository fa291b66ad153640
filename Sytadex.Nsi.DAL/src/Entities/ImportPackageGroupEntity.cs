namespace Sytadex.Nsi.Domain.Entities;

/// <summary>
/// Группа пакетов импорта.
/// </summary>
public class ImportPackageGroupEntity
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
    /// Наименование источника данных.
    /// </summary>
    public string? DataSourceName { get; set; }

    /// <summary>
    /// Пакеты группы.
    /// </summary>
    public List<ImportPackageEntity> Packages { get; set; } = new();
}
