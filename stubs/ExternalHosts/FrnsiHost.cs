// Часть стенда внешних реестров ExternalHosts (см. Program.cs): не настоящий реестр.
using System.Text.Json.Nodes;
using static ExternalHosts.HostData;

namespace ExternalHosts;

/// <summary>
/// ФРНСИ (nsi.rosminzdrav.ru, port/rest) под префиксом /frnsi: поиск справочников, версии, паспорт
/// справочника и версии, файл данных версии (zip с CSV). Файл данных:
/// {"userKey": ключ, "refbooks": [{"oid", "shortName", "additionalOids", "versions": [{"version",
/// "createDate", "publishDate", "fields": [поля паспорта], "rows": [[значения в порядке полей]]}]}]}.
/// </summary>
public static class FrnsiHost
{
    public static void Map(WebApplication app, string file)
    {
        // The registry answers only from this file, read once at start; unlike the live service,
        // edits to the file show up only after a restart.
        var data = JsonNode.Parse(File.ReadAllText(file))!;
        var refbooks = Refbooks(file);
        var host = app.MapGroup("/frnsi");
        // Без верного userKey реестр не отвечает.
        host.AddEndpointFilter(async (context, next) =>
            context.HttpContext.Request.Path.StartsWithSegments("/frnsi/dataFiles")
            || context.HttpContext.Request.Query["userKey"] == Text(data, "userKey")
                ? await next(context)
                : Json(new { result = "ERROR", resultText = "userKey" }, 401));

        JsonNode? Find(string? oid) => refbooks.FirstOrDefault(x => Text(x, "oid") == oid);

        host.MapGet("searchDictionary", (int size, int page, string? identifier, string? name) =>
        {
            var found = refbooks.Where(x => (identifier is null || Text(x, "oid") == identifier)
                && (name is null || Text(x, "shortName").Contains(name, StringComparison.OrdinalIgnoreCase))).ToList();
            return Json(new
            {
                total = found.Count,
                list = Page(found, page, size).Select(x => new { oid = Text(x, "oid"), shortName = Text(x, "shortName") })
            });
        });

        host.MapGet("versions", (int size, int page, string identifier) =>
        {
            var versions = Find(identifier) is { } refbook ? Versions(refbook) : [];
            return Json(new
            {
                total = versions.Count,
                list = Page(versions, page, size).Select(x => new
                {
                    version = Text(x, "version"), createDate = Text(x, "createDate"), publishDate = Text(x, "publishDate")
                })
            });
        });

        host.MapGet("passport", (string identifier, string? version) =>
        {
            if (Find(identifier) is not { } refbook)
                return Json(new { result = "ERROR", resultText = $"Справочник {identifier} не найден" }, 404);
            if (version is null)
                return Json(new { oid = Text(refbook, "oid"), shortName = Text(refbook, "shortName"), additionalOids = refbook["additionalOids"]?.GetValue<string>() });
            if (Versions(refbook).FirstOrDefault(x => Text(x, "version") == version) is not { } found)
                return Json(new { result = "ERROR", resultText = $"Версия {version} справочника {identifier} не найдена" }, 404);
            return Json(new
            {
                oid = identifier, version, createDate = Text(found, "createDate"), publishDate = Text(found, "publishDate"), fields = found["fields"]
            });
        });

        // Имя файла: <oid>_<версия>_csv.zip; внутри <oid>_<версия>.csv с заголовком из полей паспорта.
        host.MapGet("dataFiles/{name}", (string name) =>
        {
            var stem = name.EndsWith("_csv.zip") ? name[..^"_csv.zip".Length] : name;
            var cut = stem.LastIndexOf('_');
            var version = cut < 0 ? null : Find(stem[..cut]) is { } refbook
                ? Versions(refbook).FirstOrDefault(x => Text(x, "version") == stem[(cut + 1)..]) : null;
            if (version is null)
                return Results.NotFound();

            var csv = Csv(version["fields"]!.AsArray().Select(x => Text(x, "field")), version["rows"]!.AsArray());
            return Results.File(Zip(stem + ".csv", csv), "application/zip", name);
        });
    }
}
