using System.Net.Http.Json;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.AuditLog;
using Sytadex.Nsi.Dto.QueueTask;
using Sytadex.Nsi.Tests.Infrastructure;

namespace Sytadex.Nsi.Tests.Queue;

public class AuditLogTests
{
    [Fact]
    public async Task Changes_of_a_mis_refbook_record_are_logged_listed_and_vacuumed_after_the_retention_days()
    {
        await using var factory = new NsiProgramFactory();
        var client = factory.CreateClient();
        async Task<int> InsertUnitAsync(string code) => (int)(await factory.ScalarAsync(
            "insert into nsi.unit(code, name, full_name, print_name, measurement) values ($1, 'шт', 'штука', 'шт', 'count') returning unit_id", code))!;
        async Task<List<AuditLogView>> LogAsync(int id) =>
            (await client.GetFromJsonAsync<PageList<AuditLogView>>($"/auditLog/view?refbookCode=unit&refbookPk={id}&pageNumber=1&pageSize=10"))!.Items.ToList();

        var id = await InsertUnitAsync("796");
        await factory.ScalarAsync("update nsi.unit set name = 'штк' where unit_id = $1", id);
        await factory.ScalarAsync("delete from nsi.unit where unit_id = $1", id);
        var other = await InsertUnitAsync("006");

        var log = await LogAsync(id);
        Assert.Equal(["D", "I", "U"], log.Select(x => x.Action).Order());
        Assert.Contains("штк", log.Single(x => x.Action == "U").NewData);
        Assert.Null(log.Single(x => x.Action == "D").NewData);

        await factory.ScalarAsync("update nsi_service.audit_log set ts_change = now() - interval '40 days' where table_pk = $1", id);
        var response = await client.PostAsJsonAsync("/auditLog/vacuumQueueRun", new { retentionDays = 30 });
        var guid = await response.EnsureSuccessStatusCode().Content.ReadFromJsonAsync<Guid>();
        await QueueTaskApi.WaitAsync(client, guid, QueueTaskStateEnum.CompleteState);

        Assert.Empty(await LogAsync(id));
        Assert.Single(await LogAsync(other));
    }
}
