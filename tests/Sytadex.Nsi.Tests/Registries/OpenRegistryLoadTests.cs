/*
 * Drives ESNSI, Rosstat and ESKLP loads against the shared ExternalHosts fixture. It checks the
 * isLoaded flags, the loaded rows and the stored field descriptions. ESNSI and Rosstat run the
 * program in-process through NsiProgramFactory. The ESKLP tests start it with NsiPeer and read the
 * database through the peer. Each download returns a queue task guid, which is polled through the
 * static helpers of RegistryLoadTests until the task leaves the not-launched and in-progress
 * states.
 */
using System.Net.Http.Json;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Tests.Infrastructure;
using Sytadex.Nsi.Tests.Peers;
using static Sytadex.Nsi.Tests.Registries.RegistryLoadTests;

namespace Sytadex.Nsi.Tests.Registries;

/// <summary>
/// Loading refbooks from ESNSI, Rosstat open data and ESKLP through the program, against the stand-in
/// ExternalHosts. The ESKLP file comes from an address fixed in the code, so those tests run the program
/// as its own process with HTTP_PROXY pointing at the stand-in.
/// </summary>
public class OpenRegistryLoadTests(ExternalHostsProcess hosts) : IClassFixture<ExternalHostsProcess>
{
    /// <summary>
    /// The Rosstat code 7708234640_okato is posted without a prefix but is queried under this
    /// rosstat_ code.
    /// </summary>
    private const string Okato = "rosstat_7708234640_okato";

    [Fact]
    public async Task Esnsi_classifier_is_listed_registered_and_its_latest_version_loaded_once_the_file_is_prepared()
    {
        await using var factory = Start();
        var client = factory.CreateClient();
        // Loaded joins the isLoaded flags of the listed items, so "false,false" means two
        // classifiers are listed and neither is registered.
        Assert.Equal("false,false", Loaded(await GetAsync(client, "nsiEnsi/classifiers?pageSize=10&pageNumber=1")));

        (await client.PostAsJsonAsync("esnsiRefbook/download", new { id = 3567 })).EnsureSuccessStatusCode();
        var page = await GetAsync(client, "nsiEnsi/classifiers?pageSize=10&pageNumber=1&query=тип");
        // query=тип narrows the list to classifier 3567, which must now read as loaded.
        Assert.Equal("1 3567 true", $"{page["totalCount"]} {page["items"]![0]!["id"]} {page["items"]![0]!["isLoaded"]!.ToString().ToLowerInvariant()}");

        // The registry gives the file only after it is asked to prepare it: the first try comes back empty.
        Assert.Equal(QueueTaskStateEnum.CompleteState, await QueueAsync(client, "esnsiRefbook/es_3567/version/queueDownload"));
        // The value Больница; стационар checks that a semicolon survives inside a value. concat_ws
        // skips nulls, so the trailing colon of 3:Аптека: means start_date is stored as an empty
        // string. The table name shows that version 4.0 was loaded.
        Assert.Equal("1:Больница; стационар:2019-05-01|2:Поликлиника:2020-01-01|3:Аптека:", await factory.ScalarAsync(
            "select string_agg(concat_ws(':', id, name, start_date), '|' order by id) from nsi.\"es_3567__4.0\""));
        Assert.Equal("id integer, name text, start_date text", await factory.ScalarAsync(
            "select string_agg(f.name || ' ' || f.data_type, ', ' order by f.name) from nsi_service.refbook_version_field f join nsi_service.refbook_version using (refbook_version_id) join nsi_service.refbook r using (refbook_id) where r.code = 'es_3567'"));
    }

    [Fact]
    public async Task Rosstat_refbook_is_listed_registered_and_its_version_read_from_the_linked_files()
    {
        await using var factory = Start();
        var client = factory.CreateClient();
        var page = await GetAsync(client, "nsiRosstat/refbooks");
        Assert.Equal("7708234640_okato Общероссийский классификатор объектов административно-территориального деления",
            $"{page["items"]![0]!["code"]} {page["items"]![0]!["name"]}");

        (await client.PostAsJsonAsync("rosstatRefbook/download", new { code = "7708234640_okato" })).EnsureSuccessStatusCode();
        // After registration the first listed Rosstat refbook reads true and the second false.
        Assert.Equal("true,false", Loaded(await GetAsync(client, "nsiRosstat/refbooks")));

        Assert.Equal(QueueTaskStateEnum.CompleteState, await QueueAsync(client, $"rosstatRefbook/{Okato}/version/queueDownload"));
        Assert.Equal("01:000:Алтайский край|03:000:Краснодарский край; г. Краснодар", await factory.ScalarAsync(
            $"select string_agg(concat_ws(':', ter, kod1, name1), '|' order by ter) from nsi.\"{Okato}__20161213.20240101\""));
        // Versions joins major and minor with a dot, so this is one version with major 20161213
        // and minor 20240101.
        Assert.Equal("20161213.20240101", await Versions(factory, Okato));
        Assert.Equal("код района, код региона, наименование", await factory.ScalarAsync(
            "select string_agg(f.description, ', ' order by f.description) from nsi_service.refbook_version_field f join nsi_service.refbook_version using (refbook_version_id) join nsi_service.refbook r using (refbook_id) where r.code = $1", Okato));
    }

    [Fact]
    public async Task Esklp_file_is_listed_and_loaded_into_the_five_version_tables()
    {
        // await using stops the peer process when the test ends.
        await using var peer = await StartWithProxyAsync();
        var files = await GetAsync(peer.Client, "nsiEsklp/files?page=1&perPage=10");
        Assert.Equal("2 1004.20240301 5f0c7a4e-esklp-20240301", $"{files["totalCount"]} {files["items"]![0]!["version"]} {files["items"]![0]!["fileId"]}");

        // The ESKLP download takes the version and fileId listed above together.
        var response = await peer.Client.PostAsJsonAsync("esklpRefbook/version/queueDownload", new { version = "1004.20240301", fileId = "5f0c7a4e-esklp-20240301" });
        Assert.Equal(QueueTaskStateEnum.CompleteState, await FinishedAsync(peer.Client, await response.EnsureSuccessStatusCode().Content.ReadFromJsonAsync<Guid>()));
        // The counts 2 2 3 2 1 follow the table order group, smnn, grls_mnn, grls_lf, klp.
        Assert.Equal("2 2 3 2 1", await peer.ScalarAsync("""
            select (select count(*) from nsi."esklp_group__1004.20240301") || ' ' || (select count(*) from nsi."esklp_smnn__1004.20240301")
                || ' ' || (select count(*) from nsi."esklp_grls_mnn__1004.20240301") || ' ' || (select count(*) from nsi."esklp_grls_lf__1004.20240301")
                || ' ' || (select count(*) from nsi."esklp_klp__1004.20240301")
            """));
        // The joins need the linking columns esklp_group_id and esklp_smnn_id in the loaded
        // tables. max(m.name) picks one grls_mnn name when several match.
        Assert.Equal("Антибиотики {пенициллины} J01CA04 250.5 2030-12-31 Амоксициллина тригидрат", await peer.ScalarAsync("""
            select g.name || ' ' || s.ath_code || ' ' || s.dosage_num || ' ' || s.dt_end || ' ' || max(m.name)
            from nsi."esklp_smnn__1004.20240301" s join nsi."esklp_group__1004.20240301" g using (esklp_group_id)
                join nsi."esklp_grls_mnn__1004.20240301" m using (esklp_smnn_id)
            where s.mnn = 'Амоксициллин' group by g.name, s.ath_code, s.dosage_num, s.dt_end
            """));
        Assert.Equal("ЛП-000001 20 Парацетамол", await peer.ScalarAsync(
            "select k.num_reg || ' ' || k.consumer_total || ' ' || s.mnn from nsi.\"esklp_klp__1004.20240301\" k join nsi.\"esklp_smnn__1004.20240301\" s using (esklp_smnn_id)"));
        // The loaded file now reads true and the other listed file false.
        Assert.Equal("true,false", Loaded(await GetAsync(peer.Client, "nsiEsklp/files?page=1&perPage=10")));
    }

    [Fact]
    public async Task RefbookLoadJob_queues_the_download_of_an_esnsi_a_rosstat_and_the_esklp_refbook()
    {
        await using var peer = await StartWithProxyAsync();
        (await peer.Client.PostAsJsonAsync("esnsiRefbook/download", new { id = 1211 })).EnsureSuccessStatusCode();
        (await peer.Client.PostAsJsonAsync("rosstatRefbook/download", new { code = "7708234640_okato" })).EnsureSuccessStatusCode();
        foreach (var code in new[] { "es_1211", Okato, "esklp_group" })
        {
            // A cron that fires once, three seconds from now.
            var at = DateTime.Now.AddSeconds(3);
            // The format s m H d M gives second, minute, hour, day and month, followed by ? for
            // the day of week and then the year. For example, 12:30:05 on day 3 of month 4 gives
            // "5 30 12 3 4 ? <year>". The setting must be saved before that moment passes.
            await PostSettingAsync(peer.Client, code, $$"""{"!t":"RefbookSettingDataExternal","loadCron":"{{at:s m H d M}} ? {{at.Year}}"}""");
        }

        foreach (var type in new[] { QueueTaskTypeEnum.EsnsiRefbookVersionDownload, QueueTaskTypeEnum.RosstatRefbookVersionDownload, QueueTaskTypeEnum.EsklpRefbookVersionDownload })
        {
            // Waits until the job has created a task of each type, then until that task ends. The
            // first guid found for the type is used.
            var download = await UntilAsync(() => peer.ScalarAsync("select queue_task_guid from nsi_service.queue_task where type = $1", (int)type));
            Assert.Equal(QueueTaskStateEnum.CompleteState, await FinishedAsync(peer.Client, (Guid)download));
        }
        // Each refbook must hold exactly its one loaded version; the rows are joined in code
        // order.
        Assert.Equal("es_1211 1.0|esklp_group 1004.20240301|rosstat_7708234640_okato 20161213.20240101", await peer.ScalarAsync(
            "select string_agg(code || ' ' || major || '.' || minor, '|' order by code) from nsi_service.refbook_version join nsi_service.refbook using (refbook_id) where code in ('es_1211', 'esklp_group', $1)", Okato));
    }

    /// <summary>
    /// Copies the ExternalHosts keys into the factory's Settings before any client is created from
    /// it.
    /// </summary>
    private NsiProgramFactory Start()
    {
        var factory = new NsiProgramFactory();
        foreach (var (key, value) in hosts.Settings)
            factory.Settings[key] = value;
        return factory;
    }

    /// <summary>The program as its own process, reaching addresses outside 127.0.0.1 through the stand-in.</summary>
    private async Task<NsiPeer> StartWithProxyAsync()
    {
        var peer = NsiPeer.Start(hosts.Settings.ToDictionary(x => x.Key, x => x.Value!),
            new Dictionary<string, string> { ["HTTP_PROXY"] = hosts.Address, ["NO_PROXY"] = "127.0.0.1,localhost" });
        // Requests are sent only after the peer reports healthy.
        await peer.WaitUntilHealthyAsync();
        return peer;
    }

    /// <summary>
    /// Posts with no body, then polls the returned task guid to its final state.
    /// </summary>
    private static async Task<QueueTaskStateEnum> QueueAsync(HttpClient client, string uri)
    {
        var response = await client.PostAsync(uri, null);
        return await FinishedAsync(client, await response.EnsureSuccessStatusCode().Content.ReadFromJsonAsync<Guid>());
    }
}
