using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json.Nodes;
using Sytadex.Nsi.Tests.Infrastructure;

namespace Sytadex.Nsi.Tests.Protocols;

public class ProtocolExecutionTests
{
    private const string CSharpCode = """
        using System.Text;
        using Microsoft.EntityFrameworkCore;
        using Sytadex.Nsi.Application.Protocol;
        using Sytadex.Nsi.Application.Protocol.Values;

        namespace Sytadex.Nsi.Application;

        public static class CSharpProtocolAct
        {
            public static void Execute(ProtocolContext context)
            {
                var code = ((StringValuesProtocolValueContext)context.Values["code"]).StringValues.ToString();
                var name = Encoding.UTF8.GetString(context.Files["data"]);
                context.DbContext.Database.ExecuteSqlRaw("insert into src(code, name) values ({0}, {1})", code, name);
            }
        }
        """;

    [Fact]
    public async Task QueueExecute_runs_the_alias_script_csharp_and_new_minor_version_acts_with_the_form_values_and_files()
    {
        await using var factory = new NsiProgramFactory();
        var client = factory.CreateClient();
        await factory.ScalarAsync("insert into nsi.recipe_form(code, name) values ('1', 'старое'), ('2', 'закрываемое')");
        var protocol = new JsonObject
        {
            ["name"] = "Формы бланков",
            ["parameters"] = JsonNode.Parse("""[{"!t": "FileProtocolParameter", "name": "data"}]"""),
            ["acts"] = new JsonArray(
                JsonNode.Parse("""{"!t": "RefbookAliasProtocolAct", "name": "псевдоним", "alias": "@rf", "refbookCode": "recipe_form", "refbookVersion": "Последняя"}"""),
                JsonNode.Parse("""{"!t": "ScriptProtocolAct", "name": "источник", "script": "create temp table src as select code, 'обновлённое'::text as name from @rf where code = '1'"}"""),
                new JsonObject { ["!t"] = "CSharpProtocolAct", ["name"] = "из формы", ["code"] = CSharpCode },
                JsonNode.Parse("""
                    {"!t": "NewMinorVersionMisRefbookProtocolAct", "name": "версия", "misRefbookCode": "recipe_form",
                     "recordMethodType": "UpdateAddClose", "recordCloseDate": "Execute", "keys": ["code"],
                     "script": "select '1900-01-01'::date as dt_beg, '2222-01-01'::date as dt_end, code, name from src"}
                    """)),
        };
        var created = await client.PostAsJsonAsync("/protocol", protocol);
        var id = (int)(await created.Content.ReadFromJsonAsync<JsonNode>())!["id"]!;

        using var form = new MultipartFormDataContent();
        form.Add(new StringContent("3"), "code");
        form.Add(new ByteArrayContent(Encoding.UTF8.GetBytes("новое из файла")), "data", "data.txt");
        var queued = await client.PostAsync($"/protocol/{id}/queueExecute", form);
        Assert.Equal(HttpStatusCode.OK, queued.StatusCode);
        await WaitForTaskAsync(factory, await queued.Content.ReadFromJsonAsync<Guid>());

        Assert.Equal("1 обновлённое 2222-01-01|2 закрываемое " + DateTime.Today.ToString("yyyy-MM-dd") + "|3 новое из файла 2222-01-01",
            await factory.ScalarAsync("select string_agg(code || ' ' || name || ' ' || dt_end, '|' order by code) from nsi.recipe_form"));
        Assert.Equal(true, await factory.ScalarAsync(
            "select recipe_form_guid = md5(concat_ws('|', 'recipe_form', code))::uuid from nsi.recipe_form where code = '3'"));
        Assert.Equal("1.1 1.2", await factory.ScalarAsync("""
            select string_agg(v.major || '.' || v.minor, ' ' order by v.minor)
            from nsi_service.refbook_version v join nsi_service.refbook r using (refbook_id) where r.code = 'recipe_form'
            """));
    }

    /// <summary>Waits for the queued task to end and checks it completed.</summary>
    internal static async Task WaitForTaskAsync(NsiProgramFactory factory, Guid taskGuid)
    {
        for (var i = 0; i < 600; i++)
        {
            var state = await factory.ScalarAsync("select state from nsi_service.queue_task where queue_task_guid = $1", taskGuid);
            if (state is 2)
                return;
            if (state is > 2)
            {
                var result = await factory.ScalarAsync("select convert_from(result, 'UTF8') from nsi_service.queue_task where queue_task_guid = $1", taskGuid);
                Assert.Fail($"Task ended in state {state}: {result}");
            }
            await Task.Delay(100);
        }
        Assert.Fail("Task did not end in 60 s");
    }
}
