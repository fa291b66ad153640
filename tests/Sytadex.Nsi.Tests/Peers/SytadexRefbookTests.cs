/*
 * Drives the local side's HTTP API for a peer's refbooks, with both instances supplied by the
 * PeerPair fixture. The first test reads the peer's catalogue as the local side sees it. The
 * second registers peer refbooks locally and queues version downloads. It then checks each queue
 * task's state, the copied version tables (named code__version) and the mis tables they merge
 * into. References are matched by guid, since local ids are shifted on purpose. Finally the peer
 * edits its records and releases 1.1, and the local merge must close, rename and add rows.
 */
using System.Net.Http.Json;
using System.Text.Json.Nodes;

namespace Sytadex.Nsi.Tests.Peers;

/// <summary>The peer's refbooks: its public catalogue, registering a refbook, copying a version and merging it into mis.</summary>
public class SytadexRefbookTests(PeerPair pair) : IClassFixture<PeerPair>
{
    /// <summary>
    /// Queue task state values, compared against the State of the tasks returned by
    /// WaitForQueueAsync.
    /// </summary>
    private const int Complete = 2, Error = 3;

    [Fact]
    public async Task NsiSytadex_reads_the_peer_catalogue()
    {
        var client = pair.LocalClient;

        var dataSources = await client.GetFromJsonAsync<JsonObject>("nsiSytadex/dataSource");
        Assert.Equal(pair.DataSourceName, (string?)dataSources!["items"]![0]!["name"]);

        // Searching "unit" finds exactly one peer refbook, listed under the code "unit_p" and not
        // yet loaded locally.
        var dictionary = await client.GetFromJsonAsync<JsonObject>($"nsiSytadex/searchDictionary?dataSourceName={pair.DataSourceName}&term=unit&pageNumber=1&pageSize=10");
        var unit = Assert.Single(dictionary!["items"]!.AsArray());
        Assert.Equal("unit_p", (string?)unit!["code"]);
        Assert.Equal("Единицы измерения", (string?)unit["name"]);
        Assert.False((bool)unit["isLoaded"]!);
        Assert.Equal(1, (int)dictionary["page"]!["totalCount"]!);

        var versions = await client.GetFromJsonAsync<JsonObject>("nsiSytadex/versions?code=unit_p&pageNumber=1&pageSize=10");
        Assert.Equal("1.0", (string?)Assert.Single(versions!["items"]!.AsArray())!["version"]);
    }

    [Fact]
    public async Task A_peer_version_is_copied_and_merged_into_the_mis_table_by_guid()
    {
        var (peer, local, client) = (pair.Peer, pair.Local, pair.LocalClient);
        // Peer: three recipe forms and a trade name that refers to the third.
        foreach (var code in new[] { "0", "1", "2" })
            (await peer.Client.PostAsJsonAsync("recipeForm", new { code, name = $"Бланк {code}", begin = "2020-01-01", end = "2222-01-01" })).EnsureSuccessStatusCode();
        (await peer.Client.PostAsJsonAsync("trn", new { code = "t", name = "Торговое", recipeFormId = 3 })).EnsureSuccessStatusCode();
        // Local: a record of its own, so local ids differ from the peer's.
        await local.ScalarAsync("insert into nsi.recipe_form(code, name) values ('local', 'Местный')");

        // Registers both peer refbooks locally, and the registered trn_p takes its name from the
        // peer.
        foreach (var code in new[] { "recipe_form_p", "trn_p" })
            (await client.PostAsJsonAsync("sytadexRefbook/download", new { dataSourceName = pair.DataSourceName, code })).EnsureSuccessStatusCode();
        Assert.Equal("Торговые наименования", await local.ScalarAsync("select name from nsi_service.refbook where code = 'trn_p'"));

        // The trade names come first: copied, but not merged while the recipe forms are missing.
        (await client.PostAsJsonAsync("sytadexRefbook/trn_p/version/queueDownload", new { version = "1.0" })).EnsureSuccessStatusCode();
        // The trn_p download yields two tasks: the copy, which completes, and the merge into mis,
        // which fails because recipe_form is not loaded.
        var tasks = await PeerPair.WaitForQueueAsync(local.ConnectionString);
        Assert.Equal([Complete, Error], tasks.Select(x => x.State));
        Assert.Equal("Не загружен связаный справочник 'recipe_form'", tasks[1].Error);
        // The copied table "trn_p__1.0" remains even though the merge failed.
        Assert.Equal("Торговое", await local.ScalarAsync("select name from nsi.\"trn_p__1.0\""));

        // The recipe forms are copied and then merged by the download itself.
        (await client.PostAsJsonAsync("sytadexRefbook/recipe_form_p/version/queueDownload", new { version = "1.0" })).EnsureSuccessStatusCode();
        await PeerPair.WaitForQueueAsync(local.ConnectionString);
        (await client.PostAsJsonAsync("sytadexRefbook/trn_p/version/queueUnloadToMis", new { version = "1.0" })).EnsureSuccessStatusCode();
        // The first two tasks are the earlier copy and failed merge, so only the later ones must
        // be complete.
        Assert.All((await PeerPair.WaitForQueueAsync(local.ConnectionString)).Skip(2), x => Assert.Equal(Complete, x.State));
        Assert.Equal(3L, await local.ScalarAsync("select count(*) from nsi.\"recipe_form_p__1.0\""));
        var peerGuid = await peer.ScalarAsync("select recipe_form_guid from nsi.recipe_form where code = '2'");
        // Worked example: the peer's trn points at its id 3, code '2'. Locally the 'local' row
        // shifts the ids, so this holds only if the reference is resolved through the guid.
        Assert.Equal(peerGuid, await local.ScalarAsync("select rf.recipe_form_guid from nsi.trn t join nsi.recipe_form rf using (recipe_form_id)"));

        // Peer: one record changed, one removed, one added, and a new minor version released.
        (await peer.Client.PutAsJsonAsync("recipeForm/2", new { code = "1", name = "Бланк один", begin = "2020-01-01", end = "2222-01-01" })).EnsureSuccessStatusCode();
        (await peer.Client.DeleteAsync("recipeForm/1")).EnsureSuccessStatusCode();
        (await peer.Client.PostAsJsonAsync("recipeForm", new { code = "3", name = "Бланк 3", begin = "2020-01-01", end = "2222-01-01" })).EnsureSuccessStatusCode();
        (await peer.Client.PostAsJsonAsync("refbook/recipe_form/queueRelease", new { isSavePreviousVersion = false })).EnsureSuccessStatusCode();
        // The release runs on the peer as a single queue task.
        Assert.Equal(Complete, (await PeerPair.WaitForQueueAsync(peer.ConnectionString)).Single().State);

        (await client.PostAsJsonAsync("sytadexRefbook/recipe_form_p/version/queueDownload", new { version = "1.1" })).EnsureSuccessStatusCode();
        // No local task may be left in state 1.
        Assert.All(await PeerPair.WaitForQueueAsync(local.ConnectionString), x => Assert.NotEqual(1, x.State));
        var records = await local.ScalarAsync(
            "select string_agg(code || ':' || name || ':' || (dt_end = current_date), ', ' order by code) from nsi.recipe_form");
        // In the merge of 1.1, '0' was deleted on the peer and 'local' never existed there, so
        // both are closed today. '1' is renamed in place because the peer edited that record's id
        // 2, '3' is added and '2' is unchanged.
        Assert.Equal("0:Бланк 0:true, 1:Бланк один:false, 2:Бланк 2:false, 3:Бланк 3:false, local:Местный:true", records);
        // The local recipe_form version follows the peer's release to 1.1.
        Assert.Equal("1.1", await local.ScalarAsync(
            "select max(major || '.' || minor) from nsi_service.refbook_version join nsi_service.refbook using (refbook_id) where code = 'recipe_form'"));

        // A version older than the peer's newest is copied with its own dates.
        await peer.ScalarAsync("call nsi_service.prc_mis_refbook_minor_up('country', 1)");
        (await client.PostAsJsonAsync("sytadexRefbook/download", new { dataSourceName = pair.DataSourceName, code = "country_p" })).EnsureSuccessStatusCode();
        (await client.PostAsJsonAsync("sytadexRefbook/country_p/version/queueDownload", new { version = "1.0" })).EnsureSuccessStatusCode();
        await PeerPair.WaitForQueueAsync(local.ConnectionString);
        // Reads the creation and publish timestamps of version x.0. The local copy of country_p
        // 1.0 must carry the peer's values even though the peer's newest version is 1.1.
        const string dates = "select ts_create || ' ' || ts_publish from nsi_service.refbook_version join nsi_service.refbook using (refbook_id) where code = $1 and minor = 0";
        Assert.Equal(await peer.ScalarAsync(dates, "country"), await local.ScalarAsync(dates, "country_p"));
    }
}
