using System.Net.Http.Json;
using System.Text.Json.Nodes;

namespace Sytadex.Nsi.Tests.Peers;

/// <summary>A pair whose peer exports and whose local instance imports on a schedule of every two seconds.</summary>
public class ScheduledPackagePair : PackagePair
{
    protected override IDictionary<string, string> PeerSettings => new Dictionary<string, string>(base.PeerSettings)
    {
        ["SytadexNsi:RefbookExportCron"] = "0/2 * * * * ?",
    };

    protected override IDictionary<string, string> LocalSettings => new Dictionary<string, string>
    {
        ["SytadexNsi:RefbookImportCron"] = "0/2 * * * * ?",
    };
}

/// <summary>The Quartz jobs RefbookExportJob (on the peer) and RefbookImportJob (on the local instance).</summary>
public class ScheduledPackageTests(ScheduledPackagePair pair) : IClassFixture<ScheduledPackagePair>
{
    [Fact]
    public async Task The_peer_exports_changed_groups_and_the_local_instance_imports_its_newer_packages()
    {
        var (peer, local, client) = (pair.Peer, pair.Local, pair.LocalClient);
        var refbookId = await peer.ScalarAsync("select refbook_id from nsi_service.refbook where code = 'pku_group'");
        (await peer.Client.PostAsJsonAsync("exportPackageGroup", new { name = "pku", refbookIds = new[] { refbookId } })).EnsureSuccessStatusCode();
        (await peer.Client.PostAsJsonAsync("pkuGroup", new { code = "1", name = "Первая", begin = "2020-01-01", end = "2222-01-01" })).EnsureSuccessStatusCode();

        // The export job makes a package of the group once it has records.
        var first = await WaitForAsync(async () =>
        {
            var view = await peer.Client.GetFromJsonAsync<JsonObject>("exportPackage/view?exportPackageGroupName=pku&pageNumber=1&pageSize=10");
            return view!["items"]!.AsArray().Select(x => (int?)x!["id"]).Min();
        });
        // The import job follows a group once one of its packages is loaded.
        (await client.PostAsJsonAsync("sytadexRefbook/exportPackage/download", new { dataSourceName = pair.DataSourceName, exportPackageId = first })).EnsureSuccessStatusCode();
        await WaitForAsync(async () => await local.ScalarAsync("select name from nsi.pku_group where code = '1'"));

        // A new record on the peer reaches the local instance through both jobs.
        (await peer.Client.PostAsJsonAsync("pkuGroup", new { code = "2", name = "Вторая", begin = "2020-01-01", end = "2222-01-01" })).EnsureSuccessStatusCode();
        Assert.Equal("Вторая", await WaitForAsync(async () => await local.ScalarAsync("select name from nsi.pku_group where code = '2'")));
        // Every package the peer has made by now is imported.
        var exported = await peer.ScalarAsync("select max(version) from nsi_service.export_package");
        await WaitForAsync(async () => await local.ScalarAsync("select max(version) from nsi_service.import_package having max(version) >= $1", exported!));
    }

    /// <summary>Polls (at most 60 s) until the query yields a value.</summary>
    private static async Task<T> WaitForAsync<T>(Func<Task<T?>> query)
    {
        for (var i = 0; i < 120; i++)
        {
            if (await query() is { } value && value is not DBNull)
                return value;
            await Task.Delay(500);
        }
        throw new TimeoutException();
    }
}
