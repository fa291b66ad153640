namespace Sytadex.Nsi.Application.Exceptions;

/// <summary>
/// Ошибка отсутствия контента
/// </summary>
public class NoContentException : Exception
{
    /// <summary>
    /// .ctor
    /// </summary>
    public NoContentException() : base("No content available") { }

    /// <summary>
    /// .ctor
    /// </summary>
    /// <param name="message"></param>
    public NoContentException(string message) : base(message) { }
}
