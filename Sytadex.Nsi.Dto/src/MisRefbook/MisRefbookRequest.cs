namespace Sytadex.Nsi.Dto.MisRefbook;

/// <summary>
/// Запрос списка записей справочника МИС
/// </summary>
public class MisRefbookRequest : TermBaseJournalFilter
{
    /// <summary>
    /// Возвращает или задает код для отбора
    /// </summary>
    public string Code { get; set; }
}
