namespace Sytadex.Nsi.Dto.QueueTask;

/// <summary>
/// Состояние задачи в очереди
/// </summary>
public enum QueueTaskStateEnum
{
    /// <summary>
    /// Создано
    /// </summary>
    Created,
    /// <summary>
    /// Выполняется
    /// </summary>
    Processing,
    /// <summary>
    /// Ошибка
    /// </summary>
    Error,
    /// <summary>
    /// Завершено
    /// </summary>
    Completed,
    /// <summary>
    /// Отменено
    /// </summary>
    Canceled
}
