using Sytadex.Mis.Core.Dto.Base.Journal;

namespace Sytadex.Nsi.Dto.Sytadex;

/// <summary>
/// Запрос группы пакетов экспорта
/// </summary>
public class SytadexRefbookExportPackageGroupRequest: BaseJournalFilter
{
    /// <summary>
    /// Возвращет или задает имя источника данных
    /// </summary>
    public string DataSourceName { get; set; }
    /// <summary>
    /// Возвращает или задает поисковую строку
    /// </summary>
    public string Term { get; set; }
}
