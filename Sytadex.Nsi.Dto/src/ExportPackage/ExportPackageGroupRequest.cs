using Sytadex.Mis.Core.Dto.Base.Journal;

namespace Sytadex.Nsi.Dto.ExportPackage;

/// <summary>
/// Представляет запрос в группы пакетов экспорт
/// </summary>
public class ExportPackageGroupRequest : BaseJournalFilter
{
    /// <summary>
    /// Возвращает или задает поисковую строку
    /// </summary>
    public string Term { get; set; }
}
