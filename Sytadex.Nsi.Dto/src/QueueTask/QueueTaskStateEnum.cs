namespace Sytadex.Nsi.Dto.QueueTask;

/// <summary>
/// Состояние задачи в очереди
/// </summary>
public enum QueueTaskStateEnum
{
    /// <summary>
    /// Не запущено
    /// </summary>
    NotLaunchedState = 0,
    /// <summary>
    /// Выполняется
    /// </summary>
    InProgressState,
    /// <summary>
    /// Завершено
    /// </summary>
    CompleteState,
    /// <summary>
    /// Ошибка
    /// </summary>
    ErrorState,
    /// <summary>
    /// Прервано
    /// </summary>
    InterruptState,
    /// <summary>
    /// Отменено
    /// </summary>
    Cancel
}
