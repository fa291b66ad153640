/*
 * Holds a refbook code fixed at construction and a version string that, unlike the code, can be
 * reassigned later.
 */
namespace Sytadex.Nsi.Application.Service.QueueTask;

public class QueueTaskFfomsRefbookVersionDownloadContext
{
    public QueueTaskFfomsRefbookVersionDownloadContext(string refbookCode, string version)
    {
        RefbookCode = refbookCode;
        Version = version;
    }
    
    public string RefbookCode { get; }
    
    public string Version { get; set; }

}
