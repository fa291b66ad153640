using System.Net.Http.Json;
using System.Text;
using System.Text.Json.Nodes;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Tests.Infrastructure;

namespace Sytadex.Nsi.Tests.Registries;

/// <summary>
/// Loading refbooks from FRNSI and FFOMS through the program, against the stand-in ExternalHosts.
/// </summary>
public class RegistryLoadTests(ExternalHostsProcess hosts) : IClassFixture<ExternalHostsProcess>
{
    private const string Oid = "1.2.643.5.1.13.13.99.2.9001";

    [Fact]
    public async Task Frnsi_refbook_is_found_registered_and_its_versions_loaded_within_the_limit()
    {
        await using var factory = Start();
        var client = factory.CreateClient();
        Assert.Equal("false,false", Loaded(await GetAsync(client, "nsiRosminzdrav/searchDictionary?pageSize=10&pageNumber=1")));

        (await client.PostAsJsonAsync("frnsiRefbook/download", new { oid = Oid })).EnsureSuccessStatusCode();
        Assert.Equal("true,false", Loaded(await GetAsync(client, "nsiRosminzdrav/searchDictionary?pageSize=10&pageNumber=1")));
        Assert.Equal("Специальности 1.2.643.5.1.13.2.1.9001", await factory.ScalarAsync(
            "select r.name || ' ' || f.codes from nsi_service.refbook r join nsi_service.frnsi_refbook f using (refbook_id) where r.code = $1", Oid));
        await PostSettingAsync(client, Oid, """{"!t":"RefbookSettingDataExternal","limitVersionsToStorage":1}""");

        Assert.Equal(QueueTaskStateEnum.CompleteState, await QueueDownloadAsync(client, $"frnsiRefbook/{Oid}/version/queueDownload", "1.1"));
        Assert.Equal(2L, await factory.ScalarAsync($"select count(*) from nsi.\"{Oid}__1.1\""));
        Assert.Equal("false,true", Loaded(await GetAsync(client, $"nsiRosminzdrav/versions?identifier={Oid}&pageSize=10&pageNumber=1")));

        Assert.Equal(QueueTaskStateEnum.CompleteState, await QueueDownloadAsync(client, $"frnsiRefbook/{Oid}/version/queueDownload", "1.2"));
        Assert.Equal("1:Терапия:|2:Хирургия:|3:Детская хирургия; плановая:2", await factory.ScalarAsync(
            $"select string_agg(concat_ws(':', id, name, coalesce(parent::text, '')), '|' order by id) from nsi.\"{Oid}__1.2\""));
        Assert.Equal("id integer, name text, parent integer", await factory.ScalarAsync(
            "select string_agg(f.name || ' ' || f.data_type, ', ' order by f.name) from nsi_service.refbook_version_field f join nsi_service.refbook_version v using (refbook_version_id) join nsi_service.refbook r using (refbook_id) where r.code = $1", Oid));
        Assert.Equal("1.2", await Versions(factory, Oid));
        Assert.Equal($"{Oid}__1.2", await factory.ScalarAsync("select string_agg(tablename, ',') from pg_tables where schemaname = 'nsi' and tablename like $1 || '%'", Oid));
    }

    [Fact]
    public async Task Ffoms_refbook_is_found_registered_and_all_pages_of_its_version_loaded()
    {
        await using var factory = Start();
        var client = factory.CreateClient();
        var pack = (await GetAsync(client, "nsiFfoms/fedPackDictionaryVersions"))["fedPackDictionaryVersions"]![0]!;
        Assert.Equal("7 F099 false", $"{pack["fedPackId"]} {pack["dictionaryVersions"]![0]!["code"]} {pack["dictionaryVersions"]![0]!["isLoaded"]}");

        (await client.PostAsJsonAsync("ffomsRefbook/download", new { code = "F099" })).EnsureSuccessStatusCode();
        Assert.Equal("Справочник пунктов обслуживания nsi.ffoms.ru", await factory.ScalarAsync(
            "select r.name || ' ' || t.name from nsi_service.refbook r join nsi_service.refbook_type t using (refbook_type_id) where r.code = 'F099'"));

        Assert.Equal(QueueTaskStateEnum.CompleteState, await QueueDownloadAsync(client, "ffomsRefbook/F099/version/queueDownload", "2.2"));
        Assert.Equal("501 501 Пункт 501", await factory.ScalarAsync(
            "select count(*) || ' ' || max(id) || ' ' || max(name) filter (where id = 501) from nsi.\"F099__2.2\""));
        Assert.Equal("true,false", Loaded(await GetAsync(client, "nsiFfoms/versions?identifier=F099&pageSize=10&pageNumber=1"), "list"));
    }

    [Fact]
    public async Task RefbookLoadJob_queues_the_newest_version_then_the_protocols_that_wait_for_it()
    {
        await using var factory = Start();
        var client = factory.CreateClient();
        (await client.PostAsJsonAsync("frnsiRefbook/download", new { oid = Oid })).EnsureSuccessStatusCode();
        (await client.PostAsJsonAsync("ffomsRefbook/download", new { code = "F099" })).EnsureSuccessStatusCode();
        foreach (var code in new[] { Oid, "F099" })
        {
            (await client.PostAsync("protocol", Body($$"""
                {"name":"{{code}}","runEvents":[{"!t":"RefbookLastVersionSuccessDownloadProtocolRunEvent","refbookCode":"{{code}}"}]}
                """))).EnsureSuccessStatusCode();
            // A cron that fires once, three seconds from now.
            var at = DateTime.Now.AddSeconds(3);
            await PostSettingAsync(client, code, $$"""
                {"!t":"RefbookSettingDataExternal","loadCron":"{{at:s m H d M}} ? {{at.Year}}","executeRelatedProtocolOnLoad":true}
                """);
        }

        foreach (var type in new[] { QueueTaskTypeEnum.FrnsiRefbookVersionDownload, QueueTaskTypeEnum.FfomsRefbookVersionDownload })
        {
            var download = await UntilAsync(() => factory.ScalarAsync("select queue_task_guid from nsi_service.queue_task where type = $1", (int)type));
            Assert.Equal(QueueTaskStateEnum.CompleteState, await FinishedAsync(client, (Guid)download));
        }
        Assert.Equal("1.2", await Versions(factory, Oid));
        Assert.Equal("2.2", await Versions(factory, "F099"));
        Assert.Equal($"Выполнение протокола '{Oid}',Выполнение протокола 'F099'", await UntilAsync(() => factory.ScalarAsync(
            "select string_agg(description, ',' order by description) from nsi_service.queue_task where type = $1 having count(*) = 2", (int)QueueTaskTypeEnum.ProtocolRun)));
    }

    [Fact]
    public async Task Frnsi_version_the_registry_lacks_ends_its_task_in_error()
    {
        await using var factory = Start();
        var client = factory.CreateClient();
        var guid = await (await client.PostAsJsonAsync($"frnsiRefbook/{Oid}/version/queueDownload", new { version = "9.9" }))
            .Content.ReadFromJsonAsync<Guid>();

        Assert.Equal(QueueTaskStateEnum.ErrorState, await FinishedAsync(client, guid));
        var task = (await GetAsync(client, $"queueTask/view?guid={guid}&pageNumber=1&pageSize=1"))["items"]![0]!;
        Assert.StartsWith("Ошибка запроса к сервису ФРНСИ", (string?)task["errorMessage"]);
        Assert.Equal("Healthy", await client.GetStringAsync("/health"));
    }

    private NsiProgramFactory Start()
    {
        var factory = new NsiProgramFactory();
        foreach (var (key, value) in hosts.Settings)
            factory.Settings[key] = value;
        return factory;
    }

    private static Task<object?> Versions(NsiProgramFactory factory, string code) => factory.ScalarAsync(
        "select string_agg(major || '.' || minor, ',') from nsi_service.refbook_version join nsi_service.refbook using (refbook_id) where code = $1", code);

    private static StringContent Body(string json) => new(json, Encoding.UTF8, "application/json");

    private static async Task<JsonNode> GetAsync(HttpClient client, string uri) =>
        JsonNode.Parse(await client.GetStringAsync(uri))!;

    private static string Loaded(JsonNode page, string items = "items") =>
        string.Join(",", page[items]!.AsArray().Select(x => x!["isLoaded"]!.ToString().ToLowerInvariant()));

    private static async Task PostSettingAsync(HttpClient client, string code, string setting) =>
        (await client.PostAsync($"refbook/{code}/setting", Body(setting))).EnsureSuccessStatusCode();

    private static async Task<QueueTaskStateEnum> QueueDownloadAsync(HttpClient client, string uri, string version)
    {
        var response = await client.PostAsJsonAsync(uri, new { version });
        response.EnsureSuccessStatusCode();
        return await FinishedAsync(client, await response.Content.ReadFromJsonAsync<Guid>());
    }

    /// <summary>Waits for the queue task to end and gives its state.</summary>
    private static async Task<QueueTaskStateEnum> FinishedAsync(HttpClient client, Guid guid) =>
        (QueueTaskStateEnum)await UntilAsync(async () =>
        {
            var state = (QueueTaskStateEnum)(int)(await GetAsync(client, $"queueTask/view?guid={guid}&pageNumber=1&pageSize=1"))["items"]![0]!["state"]!;
            return state is QueueTaskStateEnum.NotLaunchedState or QueueTaskStateEnum.InProgressState ? null : state;
        });

    /// <summary>Polls until the probe gives a value, for at most 60 s.</summary>
    private static async Task<object> UntilAsync(Func<Task<object?>> probe)
    {
        for (var i = 0; i < 120; i++)
        {
            if (await probe() is { } value and not DBNull)
                return value;
            await Task.Delay(500);
        }
        throw new TimeoutException();
    }
}
