using Sytadex.DataModels.Event.Model;

namespace Sytadex.Mis.Core.Common.Interfaces;

/// <summary>
/// Сервис повтора сообщений с ошибкой отправки
/// </summary>
public interface IRetryEventService
{
    /// <summary>
    /// Попытка отправки сообщений с ошибкой для определенного события <paramref name="eventName"/>
    /// </summary>
    /// <param name="eventName">наименование сообщения</param>
    /// <param name="modelVersionNumber">версия модели</param>
    /// <param name="cancellationToken">cancellationToken</param>
    Task<RetryEventResponse> RetryEventAsync(string eventName, string? modelVersionNumber = null, CancellationToken cancellationToken = default);
}
