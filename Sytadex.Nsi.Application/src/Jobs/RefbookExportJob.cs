/*
 * Quartz job that simply awaits the refbook export service's load routine, taking nothing from the
 * job context and passing no cancellation token.
 */
using Sytadex.Nsi.Application.Service.Refbook;
using Quartz;

namespace Sytadex.Nsi.Application.Jobs;

public class RefbookExportJob: IJob
{
    private RefbookExportService _refbookExportService;

    public RefbookExportJob(RefbookExportService refbookExportService)
    {
        _refbookExportService = refbookExportService;
    }
    public async Task Execute(IJobExecutionContext context)
    {
        await _refbookExportService.LoadAsync();
    }
}
