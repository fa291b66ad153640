namespace Sytadex.Nsi.Domain.Entities;

/// <summary>
/// Состояние задачи в очереди.
/// </summary>
public enum QueueTaskStateEnum
{
    /// <summary>
    /// Не запущена
    /// </summary>
    NotLaunchedState = 0,
    /// <summary>
    /// Выполняется
    /// </summary>
    InProgressState,
    /// <summary>
    /// Завершена
    /// </summary>
    CompleteState,
    /// <summary>
    /// Ошибка
    /// </summary>
    ErrorState,
    /// <summary>
    /// Прервана
    /// </summary>
    InterruptState,
    /// <summary>
    /// Отменена, ожидает прерывания
    /// </summary>
    Cancel
}
