using System;

namespace Sytadex.Nsi.Dto.QueueTask;

/// <summary>
/// Представляет задачу в очереди
/// </summary>
public class QueueTaskView
{
    /// <summary>
    /// Возвращает или задает идентификатор
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Возвращает или задает глобальный идентификатор задачи
    /// </summary>
    public Guid Guid { get; set; }

    /// <summary>
    /// Возвращает или задает тип задачи
    /// </summary>
    public QueueTaskTypeEnum Type { get; set; }

    /// <summary>
    /// Возвращает или задает состояние задачи
    /// </summary>
    public QueueTaskStateEnum State { get; set; }

    /// <summary>
    /// Возвращает или задает описание задачи
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// Возвращает или задает дату создания
    /// </summary>
    public DateTime CreateDate { get; set; }

    /// <summary>
    /// Возвращает или задает дату начала выполнения
    /// </summary>
    public DateTime? BeginDate { get; set; }

    /// <summary>
    /// Возвращает или задает дату окончания выполнения
    /// </summary>
    public DateTime? EndDate { get; set; }

    /// <summary>
    /// Возвращает или задает текст ошибки выполнения
    /// </summary>
    public string ErrorMessage { get; set; }
}
