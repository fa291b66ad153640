/*
 * Quartz job that simply awaits the refbook import service's load routine, taking nothing from the
 * job context and passing no cancellation token.
 */
using Sytadex.Nsi.Application.Service.Refbook;
using Quartz;

namespace Sytadex.Nsi.Application.Jobs;

public class RefbookImportJob: IJob
{
    private RefbookImportService _refbookImportService;

    public RefbookImportJob(RefbookImportService refbookImportService)
    {
        _refbookImportService = refbookImportService;
    }
    public async Task Execute(IJobExecutionContext context)
    {
        await _refbookImportService.LoadAsync();
    }
}
