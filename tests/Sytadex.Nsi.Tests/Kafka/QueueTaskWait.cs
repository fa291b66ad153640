using Sytadex.Nsi.Tests.Infrastructure;

namespace Sytadex.Nsi.Tests.Kafka;

/// <summary>Waits for a queued task of the program to end.</summary>
public static class QueueTaskWait
{
    /// <summary>Polls the queue_task row until its state is final (at most 60 s); returns the state and the result text.</summary>
    public static async Task<(string State, string? Result)> EndAsync(NsiProgramFactory factory, Guid taskGuid)
    {
        var until = DateTime.UtcNow.AddSeconds(60);
        while (DateTime.UtcNow < until)
        {
            var state = (int)(await factory.ScalarAsync("select state from nsi_service.queue_task where queue_task_guid = $1", taskGuid))!;
            var name = ((Sytadex.Nsi.Domain.Entities.QueueTaskStateEnum)state).ToString();
            if (name is "CompleteState" or "ErrorState" or "InterruptState")
                return (name, await factory.ScalarAsync("select convert_from(result, 'UTF8') from nsi_service.queue_task where queue_task_guid = $1", taskGuid) as string);
            await Task.Delay(200);
        }
        return ("Timeout", null);
    }
}
