using System;

namespace Sytadex.Nsi.Dto.ImportPackage;

/// <summary>
/// Представляет пакет загрузки
/// </summary>
public class ImportPackageView
{
    /// <summary>
    /// Возвращает или задает идентификатор пакета загрузки
    /// </summary>
    public int Id { get; set; }
    /// <summary>
    /// Возвращает или задает группу пакета загрузки
    /// </summary>
    public ImportPackageGroupView ImportPackageGroup { get; set; }
    /// <summary>
    /// Возвращает или задает номер версии пакета загрузки
    /// </summary>
    public int Version { get; set; }
    /// <summary>
    /// Возвращает или задает дату создания пакета
    /// </summary>
    public DateTimeOffset CreateDate { get; set; }
    /// <summary>
    /// Возвращает или задает дату загрузки пакета
    /// </summary>
    public DateTimeOffset LoadDate { get; set; }
}
