/*
 * Holds a single refbook code, set once in the constructor and read-only afterwards, as queue task
 * context.
 */
namespace Sytadex.Nsi.Application.Service.QueueTask;

public class QueueTaskSyreRexRefbookVersionDownloadContext
{
    public QueueTaskSyreRexRefbookVersionDownloadContext(string refbookCode)
    {
        RefbookCode = refbookCode;
    }
    
    public string RefbookCode { get; }
}
