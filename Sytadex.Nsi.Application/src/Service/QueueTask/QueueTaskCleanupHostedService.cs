/*
 * At host start, marks in-progress queue task rows older than an hour as failed. StartAsync calls
 * Clean without awaiting it and returns at once, so startup does not wait on the database. Clean
 * opens its own DI scope to get a database context. It loads rows still in progress whose
 * BeginDate is more than an hour old, switches each one to the error state and saves them in one
 * call.
 */
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Sytadex.Nsi.Application.Service.QueueTask;

public class QueueTaskCleanupHostedService : IHostedService
{
    private readonly IServiceProvider _serviceProvider;

    public QueueTaskCleanupHostedService(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }
        
    public Task StartAsync(CancellationToken cancellationToken)
    {
        Clean();

        return Task.CompletedTask;
    }
        
    public Task StopAsync(CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    private async Task Clean()
    {
        using var scope = _serviceProvider.CreateScope();
        using var context = scope.ServiceProvider.GetService<NsiDbContext>();
        // The cutoff uses UTC, as the queue writes BeginDate. At 10:30 only jobs begun before
        // 09:30 match.
        var tasksInProgress = await context.QueueTasks
                                             .Where(x => x.State == QueueTaskStateEnum.InProgressState && x.BeginDate < DateTime.UtcNow.AddHours(-1))
                                             .ToListAsync();
        // With no matching rows, nothing changes and the save writes nothing.
        foreach (var queueTask in tasksInProgress)
        {
            queueTask.State = QueueTaskStateEnum.ErrorState;
        }
        await context.SaveChangesAsync();
    }
}
