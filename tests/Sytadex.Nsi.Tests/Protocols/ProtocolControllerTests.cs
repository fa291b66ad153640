using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json.Nodes;
using Sytadex.Nsi.Tests.Infrastructure;

namespace Sytadex.Nsi.Tests.Protocols;

public class ProtocolControllerTests
{
    [Fact]
    public async Task Protocol_is_created_listed_changed_downloaded_as_yaml_uploaded_back_and_deleted()
    {
        await using var factory = new NsiProgramFactory();
        var client = factory.CreateClient();

        var created = await client.PostAsJsonAsync("/protocol", JsonNode.Parse("""
            {"name": "Первый", "acts": [{"!t": "ScriptProtocolAct", "name": "скрипт", "script": "select 1;\nselect 2;"}]}
            """));
        Assert.Equal(HttpStatusCode.Created, created.StatusCode);
        var id = (int)(await created.Content.ReadFromJsonAsync<JsonNode>())!["id"]!;

        Assert.Contains("Первый", await client.GetStringAsync("/protocol/short?term=перв&pageNumber=1&pageSize=10"));
        Assert.Contains("Первый", await client.GetStringAsync("/protocol/view?pageNumber=1&pageSize=10"));
        // The trailing space makes the YAML writer double-quote the script.
        var put = await client.PutAsJsonAsync($"/protocol/{id}", JsonNode.Parse("""
            {"name": "Второй", "acts": [{"!t": "ScriptProtocolAct", "name": "скрипт", "script": "select 1 as \"Код\";\n\tselect replace('a\\b', '\\', '/'); "}]}
            """));
        Assert.Equal(HttpStatusCode.OK, put.StatusCode);
        var protocol = (await client.GetFromJsonAsync<JsonNode>($"/protocol/{id}"))!;
        Assert.Equal("Второй", (string)protocol["name"]!);
        Assert.Equal("select 1 as \"Код\";\n\tselect replace('a\\b', '\\', '/'); ", (string)protocol["acts"]![0]!["script"]!);

        var download = await client.GetAsync($"/protocol/{id}/download");
        Assert.Equal("application/x-yaml", download.Content.Headers.ContentType!.MediaType);
        var yaml = await download.Content.ReadAsStringAsync();
        await UploadAsync(client, "второй.yaml", yaml.Replace("name: Второй", "name: Третий"));
        Assert.Equal(1L, await factory.ScalarAsync("select count(*) from nsi_service.protocol"));
        protocol = (await client.GetFromJsonAsync<JsonNode>($"/protocol/{id}"))!;
        Assert.Equal("Третий", (string)protocol["name"]!);
        Assert.Equal("select 1 as \"Код\";\n\tselect replace('a\\b', '\\', '/'); ", (string)protocol["acts"]![0]!["script"]!);

        var guid = Guid.NewGuid();
        await UploadAsync(client, "json.txt", $$"""
            {"Name": "Из JSON", "Guid": "{{guid}}", "LastChangeDate": "2024-01-02T03:04:05+03:00",
             "Acts": [{"!t": "ScriptProtocolAct", "Name": "s", "Script": "select 3"}]}
            """);
        Assert.Equal("Из JSON", await factory.ScalarAsync("select name from nsi_service.protocol where protocol_guid = $1", guid));

        Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"/protocol/{id}")).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync($"/protocol/{id}")).StatusCode);
        Assert.Equal(1L, await factory.ScalarAsync("select count(*) from nsi_service.protocol"));
    }

    private static async Task UploadAsync(HttpClient client, string fileName, string content)
    {
        using var form = new MultipartFormDataContent();
        form.Add(new ByteArrayContent(Encoding.UTF8.GetBytes(content)), "file", fileName);
        var response = await client.PostAsync("/protocol/upload", form);
        Assert.True(response.IsSuccessStatusCode, await response.Content.ReadAsStringAsync());
    }
}
