/*
 * Immutable pair of a refbook code and a flag for whether to save the previous version, both fixed
 * at construction.
 */
namespace Sytadex.Nsi.Application.Service.QueueTask;

public class QueueTaskRefbookReleaseContext
{
    public QueueTaskRefbookReleaseContext(string refbookCode, bool isSavePreviousVersion)
    {
        RefbookCode = refbookCode;
        IsSavePreviousVersion = isSavePreviousVersion;
    }
    
    public string RefbookCode { get; }
    
    public bool IsSavePreviousVersion { get; }
}
