namespace Sytadex.Nsi.Dto.Setting;

/// <summary>
/// Настройка очистки таблицы аудита
/// </summary>
public class SettingDataAuditLogVacuum : SettingDataBase
{
    /// <summary>
    /// Возвращает или задает расписание очистки (cron)
    /// </summary>
    public string RunCron { get; set; }

    /// <summary>
    /// Возвращает или задает период хранения записей в днях
    /// </summary>
    public int? RetentionDays { get; set; }
}
