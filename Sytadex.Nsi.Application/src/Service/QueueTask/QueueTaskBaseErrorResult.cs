/*
 * Immutable holder for an error message string, set once at construction.
 */
namespace Sytadex.Nsi.Application.Service.QueueTask;

public class QueueTaskBaseErrorResult
{
    public QueueTaskBaseErrorResult(string message)
    {
        Message = message;
    }

    public string Message { get; }
}
