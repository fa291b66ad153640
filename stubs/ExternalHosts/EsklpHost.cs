// Часть стенда внешних реестров ExternalHosts (см. Program.cs): не настоящий реестр.
using System.IO.Compression;
using System.Text.Json.Nodes;
using static ExternalHosts.HostData;

namespace ExternalHosts;

/// <summary>
/// ЕСКЛП: список файлов выгрузки (fs/public/api) под префиксом /esklp и сами файлы по их полным адресам
/// — стенд отвечает на них как HTTP-прокси (запрос с абсолютным адресом и заголовком Host этого адреса).
/// Файл данных: {"files": [{"fileId", "fileName", "schemaVersion", "url" (адрес файла),
/// "xml" (файл XML рядом с файлом данных)}]}, новый файл первым. Тело файла — base64 от gzip XML.
/// </summary>
public static class EsklpHost
{
    public static void Map(WebApplication app, string file)
    {
        var files = JsonNode.Parse(File.ReadAllText(file))!["files"]!.AsArray().Select(x => x!).ToList();

        app.MapGet("/esklp/esklp", (string exportType, string exportFormat, int? page, int? per_page) => Json(new
        {
            countTotal = files.Count,
            results = Page(files, page, per_page).Select(x => new
            {
                fileId = Text(x, "fileId"), fileName = Text(x, "fileName"), fileKeyValueAttributes = new { schemaVersion = Text(x, "schemaVersion") }
            })
        }));

        foreach (var found in files.Where(x => Text(x, "url") != ""))
        {
            var url = new Uri(Text(found, "url"));
            var xml = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(file))!, Text(found, "xml"));
            app.MapGet(url.AbsolutePath, () =>
            {
                using var packed = new MemoryStream();
                using (var gzip = new GZipStream(packed, CompressionLevel.Optimal))
                using (var source = File.OpenRead(xml))
                    source.CopyTo(gzip);
                return Results.Text(Convert.ToBase64String(packed.ToArray()), "text/plain");
            }).RequireHost(url.Authority);
        }
    }
}
