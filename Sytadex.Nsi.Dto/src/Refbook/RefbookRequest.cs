using System.Collections.Generic;

namespace Sytadex.Nsi.Dto.Refbook;

/// <summary>
/// Запрос списка справочников
/// </summary>
public class RefbookRequest : TermBaseJournalFilter
{
    /// <summary>
    /// Возвращает или задает наименование типа справочника
    /// </summary>
    public string TypeName { get; set; }

    /// <summary>
    /// Возвращает или задает коды справочников для отбора
    /// </summary>
    public List<string> Codes { get; set; }
}
