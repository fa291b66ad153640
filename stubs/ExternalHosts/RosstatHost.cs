// Часть стенда внешних реестров ExternalHosts (см. Program.cs): не настоящий реестр.
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using static ExternalHosts.HostData;

namespace ExternalHosts;

/// <summary>
/// Открытые данные Росстата (rosstat.gov.ru/opendata) под префиксом /rosstat: страница со списком
/// наборов, страница набора со ссылками на файлы структуры и данных, сами файлы CSV. Файл данных:
/// {"refbooks": [{"code", "name", "structure" и "data" (метки времени файлов, yyyyMMddTHHmm),
/// "fields": [{"field", "english", "russian", "format"}], "rows": [[значения в порядке полей]]}]}.
/// </summary>
public static class RosstatHost
{
    public static void Map(WebApplication app, string file)
    {
        var refbooks = Refbooks(file);
        var host = app.MapGroup("/rosstat");
        // Файлы CSV отдаются в Windows-1251 без BOM: эту кодировку программа и берёт, не найдя BOM.
        var windows1251 = CodePagesEncodingProvider.Instance.GetEncoding(1251)!;

        JsonNode? Find(string code) => refbooks.FirstOrDefault(x => Text(x, "code") == code);

        // Ссылки на сайте абсолютные; каждая — на своей строке страницы.
        string Base(HttpRequest request) => $"{request.Scheme}://{request.Host}/rosstat/opendata/";
        string StructureFile(JsonNode refbook) => $"structure-{Text(refbook, "structure")}.csv";
        string DataFile(JsonNode refbook) => $"data-{Text(refbook, "data")}-structure-{Text(refbook, "structure")}.csv";
        IResult Html(string body) => Results.Content($"<html>\n<body>\n{body}</body>\n</html>\n", "text/html", Encoding.UTF8);

        host.MapGet("opendata", (HttpRequest request) => Html(string.Concat(refbooks.Select(x =>
            $"<li><a href=\"{Base(request)}{Text(x, "code")}\">{WebUtility.HtmlEncode(Text(x, "name"))}</a></li>\n"))));

        host.MapGet("opendata/{code}", (string code, HttpRequest request) => Find(code) is { } refbook
            ? Html($"<a href=\"{Base(request)}{code}/{StructureFile(refbook)}\">Структура</a>\n<a href=\"{Base(request)}{code}/{DataFile(refbook)}\">Данные</a>\n")
            : Results.NotFound());

        // Структура: заголовок и по строке на поле через запятую; данные: без заголовка, через точку с запятой.
        host.MapGet("opendata/{code}/{name}", (string code, string name) =>
        {
            if (Find(code) is not { } refbook)
                return Results.NotFound();
            var fields = refbook["fields"]!.AsArray();
            if (name == StructureFile(refbook))
                return Results.Bytes(windows1251.GetBytes(Csv(["field", "english", "russian", "format"],
                    new JsonArray(fields.Select(x => (JsonNode)new JsonArray(Text(x, "field"), Text(x, "english"), Text(x, "russian"), Text(x, "format"))).ToArray()), ',')),
                    "text/csv");
            return name == DataFile(refbook)
                ? Results.Bytes(windows1251.GetBytes(Csv(null, refbook["rows"]!.AsArray())), "text/csv")
                : Results.NotFound();
        });
    }
}
