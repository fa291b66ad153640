/*
 * Immutable pair of a refbook code and a version string, both fixed at construction, for a queued
 * download job.
 */
namespace Sytadex.Nsi.Application.Service.QueueTask;

public class QueueTaskSytadexRefbookVersionDownloadContext
{
    public QueueTaskSytadexRefbookVersionDownloadContext(string refbookCode, string version)
    {
        RefbookCode = refbookCode;
        Version = version;
    }
    
    public string RefbookCode { get; }
    
    public string Version { get; }
}
