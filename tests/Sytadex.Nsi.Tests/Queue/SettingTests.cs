using System.Net.Http.Json;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.Extensions.DependencyInjection;
using Quartz;
using Sytadex.Nsi.Dto.QueueTask;
using Sytadex.Nsi.Tests.Infrastructure;

namespace Sytadex.Nsi.Tests.Queue;

public class SettingTests
{
    [Fact]
    public async Task Audit_log_vacuum_setting_is_read_back_as_its_type_and_schedules_the_vacuum_job_now_and_at_start()
    {
        await using var factory = new NsiProgramFactory();
        var client = factory.CreateClient();
        var scheduler = await factory.Services.GetRequiredService<ISchedulerFactory>().GetScheduler();
        var jobKey = new JobKey("audit_log_vacuum");
        async Task SaveAsync(string cron) => (await client.PostAsync("/setting/audit_log_vacuum", new StringContent(
            $$"""{"!t": "SettingDataAuditLogVacuum", "runCron": "{{cron}}", "retentionDays": 30}""", Encoding.UTF8, "application/json"))).EnsureSuccessStatusCode();

        await SaveAsync("* * * * * ?");
        // Stored as SettingDataBase, read back as the derived type with its "!t" and own fields.
        var setting = (await client.GetFromJsonAsync<JsonNode>("/setting/audit_log_vacuum"))!;
        Assert.Equal(("SettingDataAuditLogVacuum", "* * * * * ?", 30), ((string?)setting["!t"], (string?)setting["runCron"], (int)setting["retentionDays"]!));
        // The job fires every second and queues a vacuum task that the worker completes.
        await QueueTaskApi.WaitAsync(client, "types=AuditLogVacuum&states=CompleteState");

        (await client.DeleteAsync("/setting/audit_log_vacuum")).EnsureSuccessStatusCode();
        Assert.False(await scheduler.CheckExists(jobKey));
        Assert.Equal("", await client.GetStringAsync("/setting/audit_log_vacuum"));

        const string yearly = "0 0 3 1 1 ?";
        await SaveAsync(yearly);
        await using var restarted = QueueTaskApi.Restart(factory);
        restarted.CreateClient();
        var restartedScheduler = await restarted.Services.GetRequiredService<ISchedulerFactory>().GetScheduler();
        for (var deadline = DateTime.UtcNow.AddSeconds(30); !await restartedScheduler.CheckExists(jobKey) && DateTime.UtcNow < deadline;)
            await Task.Delay(200);
        var trigger = Assert.IsAssignableFrom<ICronTrigger>(Assert.Single(await restartedScheduler.GetTriggersOfJob(jobKey)));
        Assert.Equal(yearly, trigger.CronExpressionString);
    }
}
