/*
 * Logs a plain message at warning, error or information level through delegates built once by
 * LoggerMessage.Define, each with its own event id, so the text is passed as one structured
 * property and never parsed as a template.
 */
using Microsoft.Extensions.Logging;

namespace Sytadex.Mis.Core.Common.Extensions.Logger;

/// <summary>
/// Расширения методов логирования сообщений
/// </summary>
public static class LogMessageExtensions
{
    /// <summary>
    /// Static fields mean each definition is created once and shared by every call and every logger
    /// category.
    /// </summary>
    private static readonly Action<ILogger, string, Exception?> _logWarningMessage =
        LoggerMessage.Define<string>(LogLevel.Warning, new EventId(10001, nameof(LogWarningMessage)), "{WarningMessage}");

    private static readonly Action<ILogger, string, Exception?> _logErrorMessage =
        LoggerMessage.Define<string>(LogLevel.Error, new EventId(10002, nameof(LogErrorMessage)), "{ErrorMessage}");

    private static readonly Action<ILogger, string, Exception?> _logInformationMessage =
        LoggerMessage.Define<string>(LogLevel.Information, new EventId(10003, nameof(LogInformationMessage)), "{InformationMessage}");

    public static void LogWarningMessage<T>(this ILogger<T> logger, string message, Exception? exception = null) => _logWarningMessage(logger, message, exception);

    public static void LogErrorMessage<T>(this ILogger<T> logger, string message, Exception? exception = null) => _logErrorMessage(logger, message, exception);

    public static void LogInformationMessage<T>(this ILogger<T> logger, string message, Exception? exception = null) => _logInformationMessage(logger, message, exception);
}
