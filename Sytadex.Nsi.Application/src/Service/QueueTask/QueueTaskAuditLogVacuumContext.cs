/*
 * Immutable holder for a single retention-days value given to a queued job.
 */
namespace Sytadex.Nsi.Application.Service.QueueTask;

public class QueueTaskAuditLogVacuumContext
{
    public QueueTaskAuditLogVacuumContext(int retentionDays)
    {
        RetentionDays = retentionDays;
    }

    public int RetentionDays { get; }
}
