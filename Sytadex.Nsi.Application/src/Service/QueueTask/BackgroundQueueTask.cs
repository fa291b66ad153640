/*
 * A bounded in-memory work queue paired with a registry that maps keys to cancellation sources.
 * Producers call QueueBackgroundWorkItemAsync, which registers the item's token source under its
 * key and then writes the item. Consumers take items with DequeueAsync. CancelWorkItem removes a
 * key's source and cancels it.
 */
using System.Collections.Concurrent;
using System.Threading.Channels;

namespace Sytadex.Nsi.Application.Service.QueueTask;

public sealed class BackgroundQueueTask
{
    private readonly ConcurrentDictionary<string, CancellationTokenSource> _tokenSources;
    private readonly Channel<QueueTaskWorkItem> _queue;

    /// <summary>
    /// When the queue already holds the capacity in items, WriteAsync waits for space rather than
    /// dropping items.
    /// </summary>
    public BackgroundQueueTask(int capacity = 100)
    {
        var options = new BoundedChannelOptions(capacity)
        {
            FullMode = BoundedChannelFullMode.Wait
        };
        _queue = Channel.CreateBounded<QueueTaskWorkItem>(options);
        _tokenSources = new ConcurrentDictionary<string, CancellationTokenSource>();
    }

    public bool CancelWorkItem(string key)
    {
        var result = _tokenSources.TryRemove(key, out var value);
        if (!result)
        {
            return false;
        }
        value.Cancel();
        return true;
    }

    public async ValueTask QueueBackgroundWorkItemAsync(QueueTaskWorkItem workItem)
    {
        // With a duplicate key, the first source stays registered, and the new item is still
        // queued.
        _tokenSources.TryAdd(workItem.Key, workItem.TokenSource);

        await _queue.Writer.WriteAsync(workItem);
    }

    public async ValueTask<QueueTaskWorkItem> DequeueAsync(CancellationToken cancellationToken)
    {
        return await _queue.Reader.ReadAsync(cancellationToken);
    }
}
