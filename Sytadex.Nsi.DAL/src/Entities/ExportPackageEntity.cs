namespace Sytadex.Nsi.Domain.Entities;

/// <summary>
/// Пакет экспорта справочников.
/// </summary>
public class ExportPackageEntity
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
    /// Дата создания.
    /// </summary>
    public DateTimeOffset CreateDate { get; set; }

    /// <summary>
    /// Идентификатор группы пакетов.
    /// </summary>
    public int ExportPackageGroupId { get; set; }

    /// <summary>
    /// Группа пакетов.
    /// </summary>
    public ExportPackageGroupEntity ExportPackageGroup { get; set; } = null!;
}
