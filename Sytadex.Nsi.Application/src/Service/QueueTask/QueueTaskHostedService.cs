/*
 * Runs a fixed number of worker loops that drain the shared BackgroundQueueTask. ExecuteAsync
 * starts QueueExecutorCount workers and returns at once. Each loop dequeues an item and runs its
 * function with the item's own token, so CancelWorkItem can stop one job while the host token
 * stops dequeuing.
 */
using Sytadex.Nsi.Application.Extensions;
using Microsoft.Extensions.Hosting;

namespace Sytadex.Nsi.Application.Service.QueueTask;

public sealed class QueueTaskHostedService : BackgroundService
{
    private readonly BackgroundQueueTask _taskQueue;
    private readonly Task[] _executors;
    private readonly int _executorsCount;
    private CancellationTokenSource _tokenSource;

    public QueueTaskHostedService(BackgroundQueueTask taskQueue, NsiApplicationInitOptions options)
    {
        _taskQueue = taskQueue;
        _executorsCount = options.QueueExecutorCount;
        _executors = new Task[_executorsCount];
    }
        
    protected override Task ExecuteAsync(CancellationToken cancellationToken)
    {
        for (int i = 0; i < _executorsCount; i++)
        {
            // A Task<Task> built from an async lambda gives an outer task that finishes at the
            // first await.
            var executor = new Task<Task>(async () =>
                {
                    while (!cancellationToken.IsCancellationRequested)
                    {
                        // A cancelled or failing item is caught here, so the loop goes on to the
                        // next item.
                        try
                        {
                            var workItem = await _taskQueue.DequeueAsync(cancellationToken);
                            await workItem.Func(workItem.TokenSource.Token);
                        }
                        catch (OperationCanceledException)
                        {
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine($"Unexpected error: {ex.Message}");
                        }
                    }
                }, cancellationToken);
            // Unwrap yields a task that completes only when the loop itself ends, and StopAsync
            // waits on these tasks.
            _executors[i] = executor.Unwrap();
            executor.Start() ;
        }
        return Task.CompletedTask;
    }
    
    public override async Task StopAsync(CancellationToken cancellationToken)
    {
        await base.StopAsync(cancellationToken);

        if (_executors != null)
        {
            // Returns once every loop has ended or the stop token is cancelled, whichever comes
            // first.
            await Task.WhenAny(Task.WhenAll(_executors), Task.Delay(Timeout.Infinite, cancellationToken)).ConfigureAwait(false);
        }
    }
}
