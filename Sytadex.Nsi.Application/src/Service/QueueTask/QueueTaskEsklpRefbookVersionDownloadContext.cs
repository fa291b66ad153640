/*
 * Immutable pair of a version string and a file identifier, both fixed at construction, for a
 * queued download job.
 */
namespace Sytadex.Nsi.Application.Service.QueueTask;

public class QueueTaskEsklpRefbookVersionDownloadContext
{
    public QueueTaskEsklpRefbookVersionDownloadContext(string version, string fileId)
    {
        Version = version;
        FileId = fileId;
    }
    
    public string Version { get; }
    
    public string FileId { get; }
}
