/*
 * Immutable pair of a refbook code and a version string, both read-only after construction, handed
 * to a queued unload job.
 */
namespace Sytadex.Nsi.Application.Service.QueueTask;

public class QueueTaskSytadexRefbookVersionUnloadToMisContext
{
    public QueueTaskSytadexRefbookVersionUnloadToMisContext(string sytadexRefbookCode, string sytadexVersion)
    {
        SytadexRefbookCode = sytadexRefbookCode;
        SytadexVersion = sytadexVersion;
    }
    
    public string SytadexRefbookCode { get; }
    
    public string SytadexVersion { get; }
}
