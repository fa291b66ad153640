using Sytadex.Mis.Core.Dto.Base.Journal;

namespace Sytadex.Nsi.Dto.Sytadex;

/// <summary>
/// Запрос пакетов экспорта
/// </summary>
public class SytadexRefbookExportPackageRequest: BaseJournalFilter
{
    /// <summary>
    /// Возвращет или задает имя источника данных
    /// </summary>
    public string DataSourceName { get; set; }
    /// <summary>
    /// Возвращет или задает идентификатор группы
    /// </summary>
    public int? ExportPackageGroupId { get; set; }
    /// <summary>
    /// Возвращет или задает наименование группы
    /// </summary>
    public string ExportPackageGroupName { get; set; }
    /// <summary>
    /// Возвращает или задает номер версии больше текущей
    /// </summary>
    public int? VersionMoreThan { get; set; }
    /// <summary>
    /// Возвращает или задает поисковую строку
    /// </summary>
    public string Term { get; set; }
}
