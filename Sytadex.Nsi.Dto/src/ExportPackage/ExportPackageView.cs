using System;

namespace Sytadex.Nsi.Dto.ExportPackage;

/// <summary>
/// Представляет пакет экспорта
/// </summary>
public class ExportPackageView
{
    /// <summary>
    /// Возвращает или задает идентификатор
    /// </summary>
    public int Id { get; set; }
    /// <summary>
    /// Возвращает или задает номер версии пакета
    /// </summary>
    public int Version { get; set; }
    /// <summary>
    /// Возвращает или задает дату создания пакета
    /// </summary>
    public DateTimeOffset CreateDate { get; set; }
    /// <summary>
    /// Возвращает или задает группу пакета
    /// </summary>
    public ExportPackageGroupView ExportPackageGroup { get; set; }
}
