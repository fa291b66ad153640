/*
 * Tests export package groups and packages, and their import, between the two programs of the
 * PackagePair fixture: a peer running as its own process and a local program inside the test.
 * Group CRUD is checked on the local program. Packages are built on the peer with GenerateAsync,
 * with PreviewAsync giving their expected counts and DownloadAsync reading the entry elements from
 * the zip's XML file. Each entry's op attribute is I, U or D. The import test pulls the first
 * package through the local program's peer endpoints and uploads the second in chunks. Every wait
 * for queued work goes through PeerPair.WaitForQueueAsync, and all tasks must end in state
 * Complete.
 */
using System.IO.Compression;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace Sytadex.Nsi.Tests.Peers;

/// <summary>Export package groups, export packages of the peer and their import into the local instance.</summary>
public class PackageTests(PackagePair pair) : IClassFixture<PackagePair>
{
    /// <summary>
    /// The queue_task state value every finished task is expected to have. WaitForQueueAsync treats
    /// states 0 and 1 as still pending.
    /// </summary>
    private const int Complete = 2;

    [Fact]
    public async Task Export_package_groups_are_created_read_changed_and_deleted()
    {
        var (local, client) = (pair.Local, pair.LocalClient);
        // Refbook ids come from the database, so they are looked up by code.
        var ids = new Dictionary<string, int>();
        foreach (var code in new[] { "unit", "mnn", "lf" })
            ids[code] = (int)(await local.ScalarAsync("select refbook_id from nsi_service.refbook where code = $1", code))!;

        var id = (int)(await (await client.PostAsJsonAsync("exportPackageGroup", new { name = "Группа А", refbookIds = new[] { ids["unit"], ids["mnn"] } }))
            .Content.ReadFromJsonAsync<JsonObject>())!["id"]!;
        // The lowercase term "группа" finds "Группа А", so the search ignores case.
        var view = await client.GetFromJsonAsync<JsonObject>("exportPackageGroup/view?term=группа&pageNumber=1&pageSize=10");
        Assert.Equal("Группа А", (string?)Assert.Single(view!["items"]!.AsArray())!["name"]);

        (await client.PutAsJsonAsync($"exportPackageGroup/{id}", new { name = "Группа Б", refbookIds = new[] { ids["mnn"], ids["lf"] } })).EnsureSuccessStatusCode();
        var group = await client.GetFromJsonAsync<JsonObject>($"exportPackageGroup/{id}");
        Assert.Equal("Группа Б", (string?)group!["name"]);
        // The PUT replaced the whole refbook set: unit was dropped and lf added. The codes are
        // sorted because the API's order is not checked.
        Assert.Equal(["lf", "mnn"], group["refbooks"]!.AsArray().Select(x => (string)x!["code"]!).Order());

        (await client.DeleteAsync($"exportPackageGroup/{id}")).EnsureSuccessStatusCode();
        // An empty list after the delete relies on this test being the only one that creates
        // groups on the local program.
        Assert.Empty((await client.GetFromJsonAsync<JsonObject>("exportPackageGroup/view?pageNumber=1&pageSize=10"))!["items"]!.AsArray());
    }

    [Fact]
    public async Task Export_packages_are_previewed_generated_downloaded_and_deleted()
    {
        var peer = pair.Peer;
        foreach (var code in new[] { "01", "02", "03" })
            (await peer.Client.PostAsJsonAsync("okpd2", new { code, name = $"Позиция {code}", begin = "2020-01-01", end = "2222-01-01" })).EnsureSuccessStatusCode();
        var refbookId = await peer.ScalarAsync("select refbook_id from nsi_service.refbook where code = 'okpd2'");
        var groupId = (int)(await (await peer.Client.PostAsJsonAsync("exportPackageGroup", new { name = "okpd", refbookIds = new[] { refbookId } }))
            .Content.ReadFromJsonAsync<JsonObject>())!["id"]!;

        // The first package holds every record.
        Assert.Equal((3, 0, 0), await PreviewAsync(groupId));
        // The first package of group "okpd" is version 1, written as okpd_1.zip into the peer's
        // package directory. Each of its three entries is an insert.
        var first = await GenerateAsync(groupId, 1);
        Assert.True(File.Exists(Path.Combine(pair.PackageDirectory, "okpd_1.zip")));
        Assert.Equal(["I", "I", "I"], (await DownloadAsync(first, "okpd_1")).Select(x => (string?)x.Attribute("op")));

        // The next one holds the changes made since.
        (await peer.Client.PutAsJsonAsync("okpd2/2", new { code = "02", name = "Позиция два", begin = "2020-01-01", end = "2222-01-01" })).EnsureSuccessStatusCode();
        (await peer.Client.DeleteAsync("okpd2/3")).EnsureSuccessStatusCode();
        (await peer.Client.PostAsJsonAsync("okpd2", new { code = "04", name = "Позиция 04", begin = "2020-01-01", end = "2222-01-01" })).EnsureSuccessStatusCode();
        // After one update (record 2), one delete (record 3) and one insert (code 04), the preview
        // counts one of each.
        Assert.Equal((1, 1, 1), await PreviewAsync(groupId));
        var second = await GenerateAsync(groupId, 2);
        var entries = await DownloadAsync(second, "okpd_2");
        // The delete entry's name element is empty.
        Assert.Equal(["U:Позиция два", "D:", "I:Позиция 04"], entries.Select(x => $"{x.Attribute("op")!.Value}:{x.Element("name")!.Value}"));

        // Only the latest package may be deleted, and a group only without packages.
        Assert.Equal(HttpStatusCode.BadRequest, (await peer.Client.DeleteAsync($"exportPackage/{first}")).StatusCode);
        // Package 1 cannot be deleted while package 2 exists, and the group cannot be deleted
        // while it has packages; both answer 400. Deleting package 2 removes okpd_2.zip and leaves
        // package 1 as the group's only package.
        Assert.Equal(HttpStatusCode.BadRequest, (await peer.Client.DeleteAsync($"exportPackageGroup/{groupId}")).StatusCode);
        (await peer.Client.DeleteAsync($"exportPackage/{second}")).EnsureSuccessStatusCode();
        Assert.False(File.Exists(Path.Combine(pair.PackageDirectory, "okpd_2.zip")));
        var view = await peer.Client.GetFromJsonAsync<JsonObject>($"exportPackage/view?exportPackageGroupId={groupId}&pageNumber=1&pageSize=10");
        Assert.Equal(first, (int)Assert.Single(view!["items"]!.AsArray())!["id"]!);
    }

    [Fact]
    public async Task Peer_packages_are_imported_into_the_mis_tables()
    {
        var (peer, local, client) = (pair.Peer, pair.Local, pair.LocalClient);
        // On the peer's fresh database these forms get ids 1 to 3. The trn below therefore points
        // at id 3, the form with code '2', and the PUT to recipeForm/2 renames the form with code
        // '1'.
        foreach (var code in new[] { "0", "1", "2" })
            (await peer.Client.PostAsJsonAsync("recipeForm", new { code, name = $"Бланк {code}", begin = "2020-01-01", end = "2222-01-01" })).EnsureSuccessStatusCode();
        (await peer.Client.PostAsJsonAsync("trn", new { code = "t", name = "Торговое", recipeFormId = 3 })).EnsureSuccessStatusCode();
        var refbookIds = new[] { await peer.ScalarAsync("select refbook_id from nsi_service.refbook where code = 'recipe_form'"), await peer.ScalarAsync("select refbook_id from nsi_service.refbook where code = 'trn'") };
        var groupId = (int)(await (await peer.Client.PostAsJsonAsync("exportPackageGroup", new { name = "forms", refbookIds }))
            .Content.ReadFromJsonAsync<JsonObject>())!["id"]!;
        // Package 1 holds the three forms and the trn. Package 2 holds the rename and the new form
        // with code '3'.
        var first = await GenerateAsync(groupId, 1);
        (await peer.Client.PutAsJsonAsync("recipeForm/2", new { code = "1", name = "Бланк один", begin = "2020-01-01", end = "2222-01-01" })).EnsureSuccessStatusCode();
        (await peer.Client.PostAsJsonAsync("recipeForm", new { code = "3", name = "Бланк 3", begin = "2020-01-01", end = "2222-01-01" })).EnsureSuccessStatusCode();
        var second = await GenerateAsync(groupId, 2);
        // Local: a record of its own, so local ids differ from the peer's.
        await local.ScalarAsync("insert into nsi.recipe_form(code, name) values ('local', 'Местный')");

        // The first package through the peer's list.
        var groups = await client.GetFromJsonAsync<JsonObject>($"sytadexRefbook/exportPackageGroup/view?dataSourceName={pair.DataSourceName}&term=forms&pageNumber=1&pageSize=10");
        // The local program lists the peer's groups through its sytadexRefbook endpoints, naming
        // the data source to ask.
        Assert.Equal(groupId, (int)Assert.Single(groups!["items"]!.AsArray())!["id"]!);
        (await client.PostAsJsonAsync("sytadexRefbook/exportPackage/download", new { dataSourceName = pair.DataSourceName, exportPackageId = first, validatePreviousPackage = true })).EnsureSuccessStatusCode();
        // The download only queues the import, so the test waits for the local queue before
        // checking results.
        Assert.All(await PeerPair.WaitForQueueAsync(local.ConnectionString), x => Assert.Equal(Complete, x.State));
        var packages = await client.GetFromJsonAsync<JsonObject>($"sytadexRefbook/exportPackage/view?dataSourceName={pair.DataSourceName}&exportPackageGroupName=forms&pageNumber=1&pageSize=10");
        // The peer's list, seen from the local program, now marks version 1 as loaded and version
        // 2 as not loaded.
        Assert.Equal(["1:true", "2:false"], packages!["items"]!.AsArray().Select(x => $"{x!["version"]}:{x["isLoaded"]}").Order());
        var peerGuid = await peer.ScalarAsync("select recipe_form_guid from nsi.recipe_form where code = '2'");
        // Local ids are shifted by the 'local' row, yet the imported trn points at the local copy
        // of form '2'. That copy keeps the peer's guid, which shows the link was made by guid.
        Assert.Equal(peerGuid, await local.ScalarAsync("select rf.recipe_form_guid from nsi.trn t join nsi.recipe_form rf using (recipe_form_id)"));

        // The second one uploaded in chunks.
        var zip = await (await peer.Client.PostAsJsonAsync("exportPackage/download", new { exportPackageId = second })).Content.ReadAsByteArrayAsync();
        // A chunk size of half the length plus one gives exactly two chunks: for example, 1001
        // bytes give chunks of 501 and 500 bytes, with indexes 0 and 1.
        foreach (var (chunk, index) in zip.Chunk(zip.Length / 2 + 1).Select((x, i) => (x, i)))
        {
            using var form = new MultipartFormDataContent { { new ByteArrayContent(chunk), "File", "forms_2.zip" }, { new StringContent(index.ToString()), "ChunkIndex" } };
            (await client.PostAsync("importPackage/chunkDownload", form)).EnsureSuccessStatusCode();
        }
        (await client.PostAsJsonAsync("importPackage/queueDownload", new { validatePreviousPackage = true, fileName = "forms_2.zip" })).EnsureSuccessStatusCode();
        Assert.All(await PeerPair.WaitForQueueAsync(local.ConnectionString), x => Assert.Equal(Complete, x.State));

        // Both packages are applied: code 1 is renamed, code 3 is added, and the local-only row is
        // kept.
        Assert.Equal("0:Бланк 0, 1:Бланк один, 2:Бланк 2, 3:Бланк 3, local:Местный",
            await local.ScalarAsync("select string_agg(code || ':' || name, ', ' order by code) from nsi.recipe_form"));
        // After two imports the newest recipe_form version is 1.2. Its meta of type 'Справочник
        // источник' holds a text made from the refbook code and the data source suffix "p".
        Assert.Equal("1.2:recipe_form_p__1.0", await local.ScalarAsync(@"
            select rv.major || '.' || rv.minor || ':' || convert_from(m.value, 'utf8')
            from nsi_service.refbook_version rv join nsi_service.refbook r using (refbook_id) join nsi_service.refbook_version_meta m using (refbook_version_id)
            where r.code = 'recipe_form' and m.type = 'Справочник источник' order by rv.major desc, rv.minor desc limit 1"));

        var imports = await client.GetFromJsonAsync<JsonObject>("importPackage/view?pageNumber=1&pageSize=10");
        // The imports are keyed by package version. Deleting the version 2 import leaves only the
        // version 1 import.
        var imported = imports!["items"]!.AsArray().ToDictionary(x => (int)x!["version"]!, x => (int)x!["id"]!);
        Assert.Equal([1, 2], imported.Keys.Order());
        (await client.DeleteAsync($"importPackage/{imported[2]}")).EnsureSuccessStatusCode();
        Assert.Single((await client.GetFromJsonAsync<JsonObject>("importPackage/view?pageNumber=1&pageSize=10"))!["items"]!.AsArray());
    }

    private async Task<(int Inserts, int Updates, int Deletes)> PreviewAsync(int groupId)
    {
        // The group holds one refbook, so its insert, update and delete counts are the preview's
        // whole result.
        var preview = await (await pair.Peer.Client.PostAsJsonAsync("exportPackage/previewGenerate", new { exportPackageGroupId = groupId })).Content.ReadFromJsonAsync<JsonObject>();
        var refbook = Assert.Single(preview!["refbooks"]!.AsArray())!;
        return ((int)refbook["insertCount"]!, (int)refbook["updateCount"]!, (int)refbook["deleteCount"]!);
    }

    /// <summary>
    /// Generates the group's next package on the peer and returns its id. The next package takes the changes
    /// from the second this one is made in (its time is written to the second), so the changes before it are
    /// given a second to fall out of that one.
    /// </summary>
    private async Task<int> GenerateAsync(int groupId, int version)
    {
        await Task.Delay(1100);
        var group = await pair.Peer.Client.GetFromJsonAsync<JsonObject>($"exportPackageGroup/{groupId}");
        // Generation is asked for every refbook code of the group, read back from the group
        // itself.
        var codes = group!["refbooks"]!.AsArray().Select(x => (string)x!["code"]!).ToArray();
        (await pair.Peer.Client.PostAsJsonAsync("exportPackage/generate", new { exportPackageGroupId = groupId, refbookCodes = codes })).EnsureSuccessStatusCode();
        Assert.All(await PeerPair.WaitForQueueAsync(pair.Peer.ConnectionString), x => Assert.Equal(Complete, x.State));
        // versionMoreThan = version - 1 lists only the package just built; for version 2 it asks
        // for versions above 1. Assert.Single checks that exactly one such package exists.
        var view = await pair.Peer.Client.GetFromJsonAsync<JsonObject>($"exportPackage/view?exportPackageGroupId={groupId}&versionMoreThan={version - 1}&pageNumber=1&pageSize=10");
        return (int)Assert.Single(view!["items"]!.AsArray())!["id"]!;
    }

    /// <summary>Downloads a package from the peer and returns the entries of its one XML file.</summary>
    private async Task<List<XElement>> DownloadAsync(int packageId, string name)
    {
        var response = await pair.Peer.Client.PostAsJsonAsync("exportPackage/download", new { exportPackageId = packageId });
        // The file name in Content-Disposition is the group name, an underscore and the version,
        // as in okpd_1.zip.
        Assert.Equal($"{name}.zip", response.Content.Headers.ContentDisposition!.FileName);
        using var zip = new ZipArchive(await response.Content.ReadAsStreamAsync());
        var entry = Assert.Single(zip.Entries);
        Assert.Equal($"{name}.xml", entry.Name);
        using var stream = entry.Open();
        // The entry elements are returned in document order. The tests compare that order
        // directly.
        return XDocument.Load(stream).Descendants("entry").ToList();
    }
}
