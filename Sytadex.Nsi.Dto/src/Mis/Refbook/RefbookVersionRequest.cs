namespace Sytadex.Nsi.Dto.Mis.Refbook;

/// <summary>
/// Запрос списка версий справочника
/// </summary>
public class RefbookVersionRequest : TermBaseJournalFilter
{
}
