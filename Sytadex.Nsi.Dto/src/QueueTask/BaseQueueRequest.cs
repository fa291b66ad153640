namespace Sytadex.Nsi.Dto.QueueTask;

/// <summary>
/// Базовый запрос на постановку задачи в очередь
/// </summary>
public abstract class BaseQueueRequest
{
}
