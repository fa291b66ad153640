namespace Sytadex.Nsi.Application.Service.QueueTask;

/// <summary>
/// Элемент очереди задач: выполняемая функция, ключ задачи и источник её отмены.
/// </summary>
public sealed class QueueTaskWorkItem
{
    public QueueTaskWorkItem(Func<CancellationToken, ValueTask> func, string key, CancellationTokenSource tokenSource)
    {
        Func = func;
        Key = key;
        TokenSource = tokenSource;
    }

    /// <summary>
    /// Выполняемая функция
    /// </summary>
    public Func<CancellationToken, ValueTask> Func { get; }

    /// <summary>
    /// Ключ задачи (guid задачи очереди)
    /// </summary>
    public string Key { get; }

    /// <summary>
    /// Источник отмены задачи
    /// </summary>
    public CancellationTokenSource TokenSource { get; }
}
