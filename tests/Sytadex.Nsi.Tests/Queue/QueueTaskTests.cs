using System.IO.Compression;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.SignalR.Client;
using Npgsql;
using Sytadex.Nsi.Dto.QueueTask;
using Sytadex.Nsi.Tests.Infrastructure;

namespace Sytadex.Nsi.Tests.Queue;

public class QueueTaskTests
{
    [Fact]
    public async Task Worker_runs_tasks_to_error_or_interrupt_on_cancel_lists_them_and_announces_each_end()
    {
        await using var factory = new NsiProgramFactory();
        var client = factory.CreateClient();
        await using var hub = new HubConnectionBuilder()
            .WithUrl(new Uri(factory.Server.BaseAddress, "queueTaskHub"), o =>
            {
                o.HttpMessageHandlerFactory = _ => factory.Server.CreateHandler();
                o.Transports = HttpTransportType.LongPolling;
            })
            .Build();
        await hub.StartAsync();

        // The one worker's vacuum task waits on a lock held here, so the next tasks wait in the queue.
        await using var locker = new NpgsqlConnection(factory.ConnectionString);
        await locker.OpenAsync();
        await using var transaction = await locker.BeginTransactionAsync();
        await new NpgsqlCommand("lock table nsi_service.audit_log in access exclusive mode", locker, transaction).ExecuteNonQueryAsync();

        async Task<(Guid Guid, Task<QueueTaskView> End)> QueueVacuumAsync(int retentionDays)
        {
            var response = await client.PostAsJsonAsync("/auditLog/vacuumQueueRun", new { retentionDays });
            var guid = await response.EnsureSuccessStatusCode().Content.ReadFromJsonAsync<Guid>();
            var end = new TaskCompletionSource<QueueTaskView>();
            hub.On<QueueTaskView>($"queuetaskcompleted_{guid}", end.SetResult);
            return (guid, end.Task);
        }

        var running = await QueueVacuumAsync(30);
        var waiting = await QueueVacuumAsync(30);
        var failing = await QueueVacuumAsync(int.MaxValue);
        await QueueTaskApi.WaitAsync(client, running.Guid, QueueTaskStateEnum.InProgressState);

        foreach (var guid in new[] { waiting.Guid, running.Guid })
            (await client.PostAsJsonAsync("/queueTask/cancel", new { taskGuid = guid.ToString() })).EnsureSuccessStatusCode();

        var ends = await Task.WhenAll(running.End, waiting.End, failing.End).WaitAsync(TimeSpan.FromSeconds(60));
        Assert.Equal([QueueTaskStateEnum.InterruptState, QueueTaskStateEnum.InterruptState, QueueTaskStateEnum.ErrorState], ends.Select(x => x.State));
        Assert.Null(ends[1].BeginDate);
        Assert.False(string.IsNullOrEmpty(ends[2].ErrorMessage));

        var listed = await QueueTaskApi.ViewAsync(client, "term=журнала&types=AuditLogVacuum&states=InterruptState&states=ErrorState");
        Assert.Equal(3, listed.Count);
        var failed = Assert.Single(await QueueTaskApi.ViewAsync(client, $"guid={failing.Guid}"));
        Assert.Equal(ends[2].ErrorMessage, failed.ErrorMessage);
        Assert.Empty(await QueueTaskApi.ViewAsync(client, "types=RefbookRelease"));
    }

    [Fact]
    public async Task Cleanup_at_start_fails_tasks_left_in_progress_for_over_an_hour()
    {
        await using var factory = new NsiProgramFactory();
        factory.CreateClient();
        async Task<Guid> InProgressSinceAsync(TimeSpan age) => (Guid)(await factory.ScalarAsync(
            "insert into nsi_service.queue_task(type, state, description, ts_create, ts_begin) values (1, 1, 'left', now() at time zone 'utc' - $1, now() at time zone 'utc' - $1) returning queue_task_guid",
            age))!;
        var stale = await InProgressSinceAsync(TimeSpan.FromHours(2));
        var recent = await InProgressSinceAsync(TimeSpan.FromMinutes(10));

        await using var restarted = QueueTaskApi.Restart(factory);
        var client = restarted.CreateClient();

        await QueueTaskApi.WaitAsync(client, stale, QueueTaskStateEnum.ErrorState);
        Assert.Equal(QueueTaskStateEnum.InProgressState, Assert.Single(await QueueTaskApi.ViewAsync(client, $"guid={recent}")).State);
    }

    [Fact]
    public async Task A_package_import_its_own_check_refuses_ends_in_error_with_that_message()
    {
        await using var factory = new NsiProgramFactory();
        factory.Settings["SytadexNsi:NsiSytadex:DataSources:0:Name"] = "peer";
        var client = factory.CreateClient();
        using var zip = new MemoryStream();
        using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            archive.CreateEntry("readme.txt");
        var fileName = $"no_xml_{Guid.NewGuid():N}.zip";
        using var form = new MultipartFormDataContent { { new ByteArrayContent(zip.ToArray()), "File", fileName }, { new StringContent("0"), "ChunkIndex" } };
        (await client.PostAsync("importPackage/chunkDownload", form)).EnsureSuccessStatusCode();

        var guid = await (await client.PostAsJsonAsync("importPackage/queueDownload", new { fileName })).EnsureSuccessStatusCode().Content.ReadFromJsonAsync<Guid>();

        var failed = await QueueTaskApi.WaitAsync(client, guid, QueueTaskStateEnum.ErrorState);
        Assert.Equal("В переданном архиве должен быть только один xml файл", failed.ErrorMessage);
    }
}
