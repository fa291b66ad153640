namespace Sytadex.Nsi.Dto.QueueTask;

/// <summary>
/// Запрос на отмену задачи в очереди
/// </summary>
public class QueueTaskCancelRequest
{
    /// <summary>
    /// Возвращает или задает идентификатор задачи
    /// </summary>
    public string TaskGuid { get; set; }
}
