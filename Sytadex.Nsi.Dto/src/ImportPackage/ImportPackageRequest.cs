using Sytadex.Mis.Core.Dto.Base.Journal;

namespace Sytadex.Nsi.Dto.ImportPackage;

/// <summary>
/// Представляет запрос пакетов загрузки
/// </summary>
public class ImportPackageRequest : BaseJournalFilter
{
    /// <summary>
    /// Возвращает или задает идентификатор группы загрузки
    /// </summary>
    public int? ImportPackageGroupId { get; set; }
    /// <summary>
    /// Возвращает или задает поисковую строку
    /// </summary>
    public string Term { get; set; }
}
