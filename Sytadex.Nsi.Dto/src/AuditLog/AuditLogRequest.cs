using Sytadex.Mis.Core.Dto.Base.Journal;

namespace Sytadex.Nsi.Dto.AuditLog;

/// <summary>
/// Запрос журнала аудита
/// </summary>
public class AuditLogRequest : BaseJournalFilter
{
    /// <summary>
    /// Код справочника
    /// </summary>
    public string RefbookCode { get; set; }

    /// <summary>
    /// Идентификатор записи справочника
    /// </summary>
    public int? RefbookPk { get; set; }
}
