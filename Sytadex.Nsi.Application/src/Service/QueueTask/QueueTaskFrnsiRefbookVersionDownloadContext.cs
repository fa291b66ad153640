/*
 * Immutable pair of a federal identifier and a version string, both fixed at construction, for a
 * queued download job.
 */
namespace Sytadex.Nsi.Application.Service.QueueTask;

public class QueueTaskFrnsiRefbookVersionDownloadContext
{
    public QueueTaskFrnsiRefbookVersionDownloadContext(string federalOid, string version)
    {
        FederalOid = federalOid;
        Version = version;
    }
    
    public string FederalOid { get; }
    
    public string Version { get; }
}
