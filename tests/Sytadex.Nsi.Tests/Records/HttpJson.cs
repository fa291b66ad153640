using System.Net.Http.Json;
using System.Text.Json.Nodes;

namespace Sytadex.Nsi.Tests.Records;

/// <summary>JSON calls of the program's HTTP API used by the record tests.</summary>
internal static class HttpJson
{
    public static async Task<JsonNode> GetJsonAsync(this HttpClient client, string url)
    {
        var response = await client.GetAsync(url);
        var body = await response.Content.ReadAsStringAsync();
        Assert.True(response.IsSuccessStatusCode, $"GET {url}: {(int)response.StatusCode} {body}");
        return JsonNode.Parse(body)!;
    }

    /// <summary>Sends the body as JSON and returns the answer's id (null when it has none).</summary>
    public static async Task<int?> SendJsonAsync(this HttpClient client, HttpMethod method, string url, object? body = null)
    {
        var response = await client.SendAsync(new HttpRequestMessage(method, url) { Content = body == null ? null : JsonContent.Create(body) });
        var text = await response.Content.ReadAsStringAsync();
        Assert.True(response.IsSuccessStatusCode, $"{method} {url}: {(int)response.StatusCode} {text}");
        return string.IsNullOrEmpty(text) ? null : (int?)JsonNode.Parse(text)?["id"];
    }

    public static async Task<int> PostIdAsync(this HttpClient client, string url, object body) =>
        (await client.SendJsonAsync(HttpMethod.Post, url, body))!.Value;

    /// <summary>The names (or another field) of the items of a list answer.</summary>
    public static IEnumerable<string?> Items(this JsonNode list, string field = "name") =>
        list["items"]!.AsArray().Select(x => (string?)x![field]);
}
