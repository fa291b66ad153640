using System;

namespace Sytadex.Nsi.Dto.AuditLog;

/// <summary>
/// Возвращает запись журнала аудита
/// </summary>
public class AuditLogView
{
    /// <summary>
    /// Код справочника
    /// </summary>
    public string RefbookCode { get; set; }

    /// <summary>
    /// Идентификатор записи справочника
    /// </summary>
    public int RefbookPk { get; set; }

    /// <summary>
    /// Дата записи
    /// </summary>
    public DateTime ChangeDate { get; set; }

    /// <summary>
    /// Действие с записью
    /// </summary>
    public string Action { get; set; }

    /// <summary>
    /// Версия записи
    /// </summary>
    public string Version { get; set; }

    /// <summary>
    /// Новая версия записи
    /// </summary>
    public string NewData { get; set; }

    /// <summary>
    /// Признак опубликованой записи в платформу нси
    /// </summary>
    public bool IsPublished { get; set; }
}
