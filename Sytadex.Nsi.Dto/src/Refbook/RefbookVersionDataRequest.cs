using Sytadex.Mis.Core.Dto.Base.Journal;

namespace Sytadex.Nsi.Dto.Refbook;

/// <summary>
/// Запрос страницы данных версии справочника
/// </summary>
public class RefbookVersionDataRequest : BaseJournalFilter
{
}
