/*
 * Quartz job that reads a retention period in days from its job data and hands it, with the
 * scheduler's cancellation token, to the audit log vacuum routine.
 */
using Sytadex.Nsi.Application.Service.AuditLog;
using Sytadex.Nsi.Application.Service.Refbook;
using Sytadex.Nsi.Dto.AuditLog;
using Quartz;

namespace Sytadex.Nsi.Application.Jobs;

public class AuditLogVacuumJob: IJob
{
    private readonly AuditLogService _auditLogService;

    public AuditLogVacuumJob(AuditLogService auditLogService)
    {
        _auditLogService = auditLogService;
    }
    public async Task Execute(IJobExecutionContext context)
    {
        // The merged map combines job detail and trigger data, and trigger values win on shared
        // keys.
        int retentionDays = context.MergedJobDataMap.GetInt("RetentionDays");
        await _auditLogService.VacuumQueueRunAsync(new AuditLogVacuumRequest()
        { 
            RetentionDays = retentionDays
        }, context.CancellationToken);
    }
}
