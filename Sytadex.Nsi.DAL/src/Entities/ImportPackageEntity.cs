namespace Sytadex.Nsi.Domain.Entities;

/// <summary>
/// Пакет импорта справочников.
/// </summary>
public class ImportPackageEntity
{
    /// <summary>
    /// Идентификатор.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Версия пакета внутри группы.
    /// </summary>
    public int Version { get; set; }

    /// <summary>
    /// Дата создания пакета.
    /// </summary>
    public DateTimeOffset CreateDate { get; set; }

    /// <summary>
    /// Дата загрузки пакета.
    /// </summary>
    public DateTimeOffset LoadDate { get; set; }

    /// <summary>
    /// Идентификатор группы пакетов.
    /// </summary>
    public int ImportPackageGroupId { get; set; }

    /// <summary>
    /// Группа пакетов.
    /// </summary>
    public ImportPackageGroupEntity ImportPackageGroup { get; set; } = null!;
}
