namespace Sytadex.Nsi.Domain.Entities;

/// <summary>
/// Запись журнала изменений справочников.
/// </summary>
public class AuditLogEntity
{
    /// <summary>
    /// Идентификатор.
    /// </summary>
    public long Id { get; set; }

    /// <summary>
    /// Схема измененной таблицы.
    /// </summary>
    public string? SchemaName { get; set; }

    /// <summary>
    /// Измененная таблица (код справочника).
    /// </summary>
    public string? TableName { get; set; }

    /// <summary>
    /// Первичный ключ измененной записи.
    /// </summary>
    public int TablePk { get; set; }

    /// <summary>
    /// Пользователь, внесший изменение.
    /// </summary>
    public string? UserName { get; set; }

    /// <summary>
    /// Дата изменения.
    /// </summary>
    public DateTime ChangeDate { get; set; }

    /// <summary>
    /// Действие: I, U или D.
    /// </summary>
    public string? Action { get; set; }

    /// <summary>
    /// Версия справочника в виде "major.minor".
    /// </summary>
    public string? Version { get; set; }

    /// <summary>
    /// Данные записи до изменения (JSON).
    /// </summary>
    public string? OriginalData { get; set; }

    /// <summary>
    /// Данные записи после изменения (JSON).
    /// </summary>
    public string? NewData { get; set; }

    /// <summary>
    /// Признак публикации изменения.
    /// </summary>
    public bool IsPublished { get; set; }
}
