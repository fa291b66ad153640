namespace Sytadex.Nsi.Dto.AuditLog;

/// <summary>
/// Запрос на очистку таблицы аудита
/// </summary>
public class AuditLogVacuumRequest
{
    /// <summary>
    /// Период хранения записей в днях
    /// </summary>
    public int RetentionDays { get; set; }
}
