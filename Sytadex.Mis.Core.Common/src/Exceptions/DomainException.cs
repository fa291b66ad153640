namespace Sytadex.Mis.Core.Common.Exceptions;

/// <summary>
/// Исключение домена
/// </summary>
/// <param name="message">сообщение исключения</param>
/// <param name="statusCode">код http-статуса</param>
/// <param name="errorCode">код ошибки</param>
public class DomainException(string message, int statusCode = 400, int? errorCode = null) : Exception(message)
{
    /// <summary>
    /// Becomes the HTTP status of the problem response; defaults to 400.
    /// </summary>
    public int StatusCode { get; } = statusCode;

    /// <summary>
    /// When null, the response carries no "code" member.
    /// </summary>
    public int? ErrorCode { get; } = errorCode;
}
