/*
 * Mutable holder of a package group id and a list of refbook codes. The list reference is stored
 * as passed, so later changes the caller makes show through.
 */
namespace Sytadex.Nsi.Application.Service.QueueTask;

public class QueueTaskExportPackageGenerateContext
{
    public QueueTaskExportPackageGenerateContext(int exportPackageGroupId, List<string> refbookCodes)
    {
        ExportPackageGroupId = exportPackageGroupId;
        RefbookCodes = refbookCodes;
    }
    
    public int ExportPackageGroupId { get; set; }
    
    public List<string> RefbookCodes { get; set; }

}
