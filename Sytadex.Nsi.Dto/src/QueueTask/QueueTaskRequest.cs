using System;
using System.Collections.Generic;

namespace Sytadex.Nsi.Dto.QueueTask;

/// <summary>
/// Запрос списка задач в очереди
/// </summary>
public class QueueTaskRequest : TermBaseJournalFilter
{
    /// <summary>
    /// Возвращает или задает идентификатор задачи
    /// </summary>
    public Guid? Guid { get; set; }

    /// <summary>
    /// Возвращает или задает состояния задач для отбора
    /// </summary>
    public List<QueueTaskStateEnum> States { get; set; }

    /// <summary>
    /// Возвращает или задает типы задач для отбора
    /// </summary>
    public List<QueueTaskTypeEnum> Types { get; set; }
}
