/*
 * Checks that one refbook's version data can be read a page at a time and downloaded whole as a
 * zip in JSON, CSV and XML. The program is hosted by NsiProgramFactory and called over HTTP. The
 * test loads two versions of the same OID first: 1.0 with three records and 1.1 with one. That way
 * the paging, the "last" alias and each format can be told apart.
 */
using System.IO.Compression;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json.Nodes;
using Sytadex.Nsi.Tests.Infrastructure;

namespace Sytadex.Nsi.Tests.Refbook;

public class RefbookVersionDataTests
{
    private const string Oid = "1.2.643.5.1.13.13.11.1006";

    [Fact]
    public async Task Version_data_is_paged_and_downloaded_whole_as_json_csv_and_xml()
    {
        await using var factory = new NsiProgramFactory();
        var client = factory.CreateClient();
        await LoadedRefbook.CreateAsync(factory, "nsi.rosminzdrav.ru", Oid, ["1.0"], "А", "Б", "В");
        await LoadedRefbook.CreateAsync(factory, "nsi.rosminzdrav.ru", Oid, ["1.1"], "Г");

        // Page 2 of size 2 over three records holds only the third record, because records 1 and 2
        // fill page 1. So a single item (3, В) is left, while totalCount still counts all three.
        var page = await client.GetFromJsonAsync<JsonNode>($"refbook/{Oid}/version/1.0/data/view?pageNumber=2&pageSize=2");
        Assert.Equal(3, page!["page"]!["totalCount"]!.GetValue<int>());
        var item = Assert.Single(page["items"]!.AsArray())!;
        Assert.Equal((3, "В"), (item["id"]!.GetValue<int>(), item["name"]!.GetValue<string>()));
        // "last" must resolve to 1.1, the later load, whose only record is Г.
        page = await client.GetFromJsonAsync<JsonNode>($"refbook/{Oid}/version/last/data/view?pageNumber=1&pageSize=10");
        Assert.Equal("Г", Assert.Single(page!["items"]!.AsArray())!["name"]!.GetValue<string>());

        foreach (var (version, type, text) in new[]
                 {
                     ("1.0", "Json", "[{\"id\":1,\"name\":\"А\"},{\"id\":2,\"name\":\"Б\"},{\"id\":3,\"name\":\"В\"}]"),
                     ("1.0", "Csv", "\uFEFFid;name\r\n1;А\r\n2;Б\r\n3;В\r\n"),
                     ("1.1", "Xml", "<book>\r\n  <entries>\r\n    <entry>\r\n      <id>1</id>\r\n      <name>Г</name>\r\n    </entry>\r\n  </entries>\r\n</book>")
                 })
        {
            var response = await client.PostAsJsonAsync($"refbook/{Oid}/version/{version}/data/downloadFull", new { type });
            Assert.True(response.IsSuccessStatusCode, await response.Content.ReadAsStringAsync());
            Assert.Equal($"{Oid}__{version}.zip", response.Content.Headers.ContentDisposition!.FileName);
            using var zip = new ZipArchive(await response.Content.ReadAsStreamAsync());
            var entry = Assert.Single(zip.Entries);
            Assert.Equal($"{Oid}__{version}.{type.ToLower()}", entry.Name);
            using var reader = new StreamReader(entry.Open(), new UTF8Encoding(false), false);
            Assert.EndsWith(text, (await reader.ReadToEndAsync()).ReplaceLineEndings("\r\n"));
        }
    }
}
