using System;

namespace Sytadex.Nsi.Dto.Sytadex;

/// <summary>
/// Пакет экспорта
/// </summary>
public class SytadexRefbookExportPackageView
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
    /// Возвращает или задает группу пакета экспорта
    /// </summary>
    public SytadexRefbookExportPackageGroupView ExportPackageGroup { get; set; }
    /// <summary>
    /// Возвращает или задает признак "Данные загружены".
    /// </summary>
    public bool IsLoaded { get; set; }
}
