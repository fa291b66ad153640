using System.Net.Http.Json;
using System.Text.Json.Nodes;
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
        await using var factory = Start();
        var client = factory.CreateClient();
        Assert.Equal("ТМ", (string?)(await GetAsync(client, "nsiSyreRex/dataSource"))["items"]![0]!["name"]);

        var page = await GetAsync(client, "nsiSyreRex/searchDictionary?dataSourceName=ТМ&pageNumber=2&pageSize=2");
        Assert.Equal("4 Post_tm:Должности,Diet_tm:Диеты отделений", $"{page["page"]!["totalCount"]} {Items(page)}");
        page = await GetAsync(client, "nsiSyreRex/searchDictionary?dataSourceName=ТМ&term=ОТДЕЛ&pageNumber=1&pageSize=10");
        Assert.Equal("2 Dept_tm:Отделения,Diet_tm:Диеты отделений", $"{page["page"]!["totalCount"]} {Items(page)}");
    }

    private NsiProgramFactory Start()
    {
        var factory = new NsiProgramFactory();
        foreach (var (key, value) in sqlServer.Settings)
            factory.Settings[key] = value;
        return factory;
    }

    private static async Task<JsonNode> GetAsync(HttpClient client, string uri) =>
        JsonNode.Parse(await client.GetStringAsync(uri))!;

    private static string Items(JsonNode page) =>
        string.Join(",", page["items"]!.AsArray().Select(x => $"{x!["code"]}:{x["name"]}"));
}
