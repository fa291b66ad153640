/*
 * Runs the program through NsiProgramFactory with the fixture's data source settings, drives it
 * over HTTP, and checks results in both the program database and the SyreRex database. Queued work
 * is followed by polling queueTask/view in FinishedAsync until the task leaves the not-launched
 * and in-progress states. All tests in the class share one SqlServerProcess. Any test that changes
 * the SyreRex tables therefore puts them back or clears them first.
 */
using System.Net.Http.Json;
using System.Text;
using System.Text.Json.Nodes;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Tests.Infrastructure;

namespace Sytadex.Nsi.Tests.SyreRex;

/// <summary>
/// The SyreRex (SQL Server) source through the program, against the stand-in stubs/SqlServer.
/// </summary>
public class SyreRexTests(SqlServerProcess sqlServer) : IClassFixture<SqlServerProcess>
{
    [Fact]
    public async Task Data_sources_are_listed_and_the_catalogue_searched_by_term_and_page()
    {
        // Each test builds and disposes its own program instance. Only the SqlServer fixture is
        // shared.
        await using var factory = Start();
        var client = factory.CreateClient();
        Assert.Equal("ТМ", (string?)(await GetAsync(client, "nsiSyreRex/dataSource"))["items"]![0]!["name"]);

        var page = await GetAsync(client, "nsiSyreRex/searchDictionary?dataSourceName=ТМ&pageNumber=2&pageSize=2");
        // The catalogue has five rows but four are expected, so the DocRoot row is not counted.
        // Page 2 of size 2 then holds the third and fourth items. Codes carry the source's "tm"
        // suffix.
        Assert.Equal("4 Post_tm:Должности,Diet_tm:Диеты отделений", $"{page["page"]!["totalCount"]} {Items(page)}");
        // The upper-case term matches both captions containing "отдел", so the search ignores
        // case.
        page = await GetAsync(client, "nsiSyreRex/searchDictionary?dataSourceName=ТМ&term=ОТДЕЛ&pageNumber=1&pageSize=10");
        Assert.Equal("2 Dept_tm:Отделения,Diet_tm:Диеты отделений", $"{page["page"]!["totalCount"]} {Items(page)}");
    }

    [Fact]
    public async Task Table_is_registered_and_its_versions_loaded_minor_then_major_when_the_fields_change()
    {
        await using var factory = Start();
        var client = factory.CreateClient();
        (await client.PostAsJsonAsync("syreRexRefbook/download", new { dataSourceName = "ТМ", code = "Dept_tm" })).EnsureSuccessStatusCode();
        Assert.Equal("Отделения syreRex", await factory.ScalarAsync(
            "select r.name || ' ' || t.name from nsi_service.refbook r join nsi_service.refbook_type t using (refbook_type_id) where r.code = 'Dept_tm'"));

        Assert.Equal(QueueTaskStateEnum.CompleteState, await QueueDownloadAsync(client));
        // Rate comes back with four decimals, matching the element's scale of 4. Row 2's nulls
        // disappear because concat_ws skips null arguments.
        Assert.Equal("1|01|Терапия|2|1.5000|2024-02-03|f|a3f1a250-83cb-4901-b698-226f3744d4da, 2|02|Хирургия 'Б' {2}|1|t", await factory.ScalarAsync(
            "select string_agg(concat_ws('|', deptid, code, name, \"order\", rate, begdate::date, closed, guid), ', ' order by deptid) from nsi.\"Dept_tm__1.0\""));
        // The key column deptid is listed even though x_docelemdef has no row for it. Wards, with
        // element type 3, gets no column.
        Assert.Equal("begdate timestamptz Начало, closed boolean Закрыто, code text Код, deptid integer Идентификатор, guid uuid Guid, name text Наименование, order integer Порядок, rate decimal Ставка",
            await factory.ScalarAsync("select string_agg(f.name || ' ' || f.data_type || ' ' || f.description, ', ' order by f.name) from nsi_service.refbook_version_field f join nsi_service.refbook_version v using (refbook_version_id) join nsi_service.refbook r using (refbook_id) where r.code = 'Dept_tm' and v.major = 1 and v.minor = 0"));

        // A second download with unchanged fields is expected to yield version 1.1.
        Assert.Equal(QueueTaskStateEnum.CompleteState, await QueueDownloadAsync(client));
        // Adding an element and a matching column forces a new major version.
        sqlServer.Execute("insert into x_docelemdef values (1, 'Beds', 'Койки', '', 15, 2, 0, 1); alter table dept add beds smallint default 30");
        try
        {
            Assert.Equal(QueueTaskStateEnum.CompleteState, await QueueDownloadAsync(client));
        }
        finally
        {
            // Restores the shared fixture so other tests see the original schema even if the
            // download fails.
            sqlServer.Execute("delete from x_docelemdef where name = 'Beds'; alter table dept drop column beds");
        }
        Assert.Equal("1.0,1.1,2.0", await factory.ScalarAsync("select string_agg(major || '.' || minor, ',' order by major, minor) from nsi_service.refbook_version join nsi_service.refbook using (refbook_id) where code = 'Dept_tm'"));
        // Both dept rows take the column default of 30, so the sum is 2 × 30 = 60.
        Assert.Equal(60L, await factory.ScalarAsync("select sum(beds) from nsi.\"Dept_tm__2.0\""));
    }

    [Fact]
    public async Task RefbookLoadJob_queues_the_download_of_a_syreRex_refbook()
    {
        await using var factory = Start();
        var client = factory.CreateClient();
        (await client.PostAsJsonAsync("syreRexRefbook/download", new { dataSourceName = "ТМ", code = "Dept_tm" })).EnsureSuccessStatusCode();

        // A cron that fires once, two seconds from now.
        var at = DateTime.Now.AddSeconds(2);
        (await client.PostAsync("refbook/Dept_tm/setting", new StringContent(
            $$"""{"!t":"RefbookSettingDataExternal","loadCron":"{{at:s m H d M}} ? {{at.Year}}"}""", Encoding.UTF8, "application/json"))).EnsureSuccessStatusCode();

        // Polls up to 60 times at 500 ms, about 30 seconds, for the scheduled job to create a
        // queue task. `as Guid?` stays null while no row exists.
        Guid? task = null;
        for (var i = 0; i < 60 && task == null; i++, await Task.Delay(500))
            task = await factory.ScalarAsync("select queue_task_guid from nsi_service.queue_task where type = $1",
                (int)QueueTaskTypeEnum.SyreRexRefbookVersionDownload) as Guid?;
        Assert.Equal(QueueTaskStateEnum.CompleteState, (await FinishedAsync(client, task!.Value)).State);
        // Both dept rows are loaded into version 1.0.
        Assert.Equal(2L, await factory.ScalarAsync("select count(*) from nsi.\"Dept_tm__1.0\""));
    }

    [Fact]
    public async Task Unload_act_fills_its_temp_tables_and_runs_its_script_in_one_transaction()
    {
        await using var factory = Start();
        var client = factory.CreateClient();
        // Clears rows left by earlier runs, so the counts below reflect only this test.
        sqlServer.Execute("truncate target");

        Assert.Equal("CompleteState", await ExecuteUnloadAsync(client,
            "insert into target(deptid, name, begdate, closed) select deptid, name, begdate, closed from #Dept"));
        // The temp table holds g = 1 to 150. Count is 150, the sum is 150 × 151 / 2 = 11325, and
        // the even g values marked closed number 75.
        Assert.Equal("150 11325 It's 1 2024-01-02 00:00:00 75", sqlServer.Execute(
            "select count(*) || ' ' || sum(deptid) || ' ' || min(name) || ' ' || min(deptid) || ' ' || min(begdate) || ' ' || sum(closed) from target"));

        Assert.StartsWith("ErrorState Ошибка выполнения 'Выгрузка в ТМ'", await ExecuteUnloadAsync(client,
            "insert into target(deptid) select deptid from #Dept; insert into absent(id) values (1)"));
        // The count stays at 150 after the failed run, so the failing script's first insert was
        // rolled back with the rest.
        Assert.Equal(150L, sqlServer.Execute("select count(*) from target"));
    }

    /// <summary>
    /// Creates a protocol with one unload act whose temp table Dept is filled from a
    /// generate_series query. It then queues the protocol's execution and waits for it to finish.
    /// </summary>
    private static async Task<string> ExecuteUnloadAsync(HttpClient client, string script)
    {
        var protocol = new JsonObject
        {
            ["name"] = "Выгрузка отделений",
            ["acts"] = new JsonArray(new JsonObject
            {
                ["!t"] = "UnloadToSyreRexProtocolAct",
                ["name"] = "в ТМ",
                ["syreRexDataSourceName"] = "ТМ",
                ["tempTables"] = new JsonArray(new JsonObject
                {
                    ["name"] = "Dept",
                    ["script"] = "select g as deptid, case g when 1 then 'It''s' else 'Отделение ' || g end as name, " +
                                 "date '2024-01-01' + g as begdate, g % 2 = 0 as closed from generate_series(1, 150) g",
                }),
                ["script"] = script,
            }),
        };
        var created = await client.PostAsJsonAsync("protocol", protocol);
        created.EnsureSuccessStatusCode();
        // The id of the new protocol is read from the create response body.
        var id = (int)(await created.Content.ReadFromJsonAsync<JsonNode>())!["id"]!;
        var queued = await client.PostAsync($"protocol/{id}/queueExecute", new FormUrlEncodedContent([]));
        // The response body is passed as the failure message, so a rejected queue request shows
        // the program's error.
        Assert.True(queued.IsSuccessStatusCode, await queued.Content.ReadAsStringAsync());
        var task = await FinishedAsync(client, await queued.Content.ReadFromJsonAsync<Guid>());
        // With no error message, TrimEnd leaves just the state name, such as "CompleteState".
        return $"{task.State} {task.ErrorMessage}".TrimEnd();
    }

    /// <summary>
    /// Queues a download of Dept_tm and returns the task's final state.
    /// </summary>
    private static async Task<QueueTaskStateEnum> QueueDownloadAsync(HttpClient client)
    {
        var response = await client.PostAsJsonAsync("syreRexRefbook/Dept_tm/version/queueDownload", new { });
        response.EnsureSuccessStatusCode();
        return (await FinishedAsync(client, await response.Content.ReadFromJsonAsync<Guid>())).State;
    }

    /// <summary>
    /// Polls up to 120 times at 500 ms, about a minute, before giving up with a TimeoutException.
    /// </summary>
    private static async Task<(QueueTaskStateEnum State, string? ErrorMessage)> FinishedAsync(HttpClient client, Guid guid)
    {
        for (var i = 0; i < 120; i++)
        {
            var task = (await GetAsync(client, $"queueTask/view?guid={guid}&pageNumber=1&pageSize=1"))["items"]![0]!;
            var state = (QueueTaskStateEnum)(int)task["state"]!;
            // Any state other than not-launched or in-progress counts as finished, whether it
            // succeeded or failed.
            if (state is not (QueueTaskStateEnum.NotLaunchedState or QueueTaskStateEnum.InProgressState))
                return (state, (string?)task["errorMessage"]);
            await Task.Delay(500);
        }
        throw new TimeoutException();
    }

    /// <summary>
    /// Copies the fixture's data source settings into the factory before any client is created from
    /// it.
    /// </summary>
    private NsiProgramFactory Start()
    {
        var factory = new NsiProgramFactory();
        foreach (var (key, value) in sqlServer.Settings)
            factory.Settings[key] = value;
        return factory;
    }

    private static async Task<JsonNode> GetAsync(HttpClient client, string uri) =>
        JsonNode.Parse(await client.GetStringAsync(uri))!;

    /// <summary>
    /// Joins items as "code:name" separated by commas, the format the search assertions compare
    /// against.
    /// </summary>
    private static string Items(JsonNode page) =>
        string.Join(",", page["items"]!.AsArray().Select(x => $"{x!["code"]}:{x["name"]}"));
}
