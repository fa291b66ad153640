namespace Sytadex.Nsi.Dto.Refbook;

/// <summary>
/// Настройки справочника, загружаемого из внешнего источника
/// </summary>
public class RefbookSettingDataExternal : RefbookSettingDataBase
{
    /// <summary>
    /// Возвращает или задает расписание загрузки (cron)
    /// </summary>
    public string LoadCron { get; set; }

    /// <summary>
    /// Возвращает или задает признак запуска связанных протоколов после загрузки
    /// </summary>
    public bool ExecuteRelatedProtocolOnLoad { get; set; }
}
