using Sytadex.Mis.Core.Dto.Base.Journal;

namespace Sytadex.Nsi.Dto;

/// <summary>
/// Фильтр журнала с поисковой строкой
/// </summary>
public class TermBaseJournalFilter : BaseJournalFilter
{
    /// <summary>
    /// Возвращает или задает поисковую строку
    /// </summary>
    public string Term { get; set; }
}
