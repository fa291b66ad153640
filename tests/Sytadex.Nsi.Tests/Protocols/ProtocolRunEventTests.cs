using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Sytadex.Nsi.Tests.Infrastructure;

namespace Sytadex.Nsi.Tests.Protocols;

public class ProtocolRunEventTests
{
    [Fact]
    public async Task Record_changes_run_the_subscribed_protocol_and_its_success_runs_the_chained_one()
    {
        await using var factory = new NsiProgramFactory();
        var client = factory.CreateClient();
        await factory.ScalarAsync("create table public.protocol_log(id serial, action text, code text)");
        var guid = Guid.NewGuid();
        await client.PostAsJsonAsync("/protocol", JsonNode.Parse($$"""
            {"name": "Изменения", "guid": "{{guid}}",
             "acts": [{"!t": "ScriptProtocolAct", "script": "insert into protocol_log(action, code) select action, code from tmp_recipe_form_changes"}],
             "runEvents": [{"!t": "MisRefbookEntityChangeProtocolRunEvent", "misRefbookCode": "recipe_form"}]}
            """));
        await client.PostAsJsonAsync("/protocol", JsonNode.Parse($$"""
            {"name": "После изменений",
             "acts": [{"!t": "ScriptProtocolAct", "script": "insert into protocol_log(action) values ('после')"}],
             "runEvents": [{"!t": "ProtocolSuccessExecuteProtocolRunEvent", "protocolGuid": "{{guid}}"}]}
            """));
        await client.PostAsJsonAsync("/protocol", JsonNode.Parse("""
            {"name": "Выключенный",
             "acts": [{"!t": "ScriptProtocolAct", "script": "insert into protocol_log(action) values ('выключен')"}],
             "runEvents": [{"!t": "MisRefbookEntityChangeProtocolRunEvent", "misRefbookCode": "recipe_form", "disabled": true}]}
            """));

        var record = new { begin = "2024-01-01", end = "2222-01-01", code = "1", name = "а" };
        var id = (int)(await (await client.PostAsJsonAsync("/recipeForm", record)).Content.ReadFromJsonAsync<JsonNode>())!["id"]!;
        await WaitForLogAsync(factory, 2);
        (await client.PutAsJsonAsync($"/recipeForm/{id}", record with { code = "2" })).EnsureSuccessStatusCode();
        await WaitForLogAsync(factory, 4);
        (await client.DeleteAsync($"/recipeForm/{id}")).EnsureSuccessStatusCode();
        await WaitForLogAsync(factory, 6);

        Assert.Equal("I 1|после|U 2|после|D 2|после", await factory.ScalarAsync(
            "select string_agg(concat_ws(' ', action, code), '|' order by id) from protocol_log"));
    }

    private static async Task WaitForLogAsync(NsiProgramFactory factory, long count)
    {
        for (var i = 0; i < 300 && (long)(await factory.ScalarAsync("select count(*) from protocol_log"))! < count; i++)
            await Task.Delay(100);
    }
}
