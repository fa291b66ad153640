// Часть стенда внешних реестров ExternalHosts (см. Program.cs): не настоящий реестр.
using System.Text.Json.Nodes;
using static ExternalHosts.HostData;

namespace ExternalHosts;

/// <summary>
/// ФФОМС: REST-сервис nsi-int/api под префиксом /ffoms (справочники пакета, версии, структура и
/// страницы данных версии) и портал nsi.ffoms.ru под префиксом /ffoms-portal (полное имя справочника).
/// Файл данных: {"fedPackId": номер, "refbooks": [{"code", "name", "fullName", "versions": [{"version",
/// "createDate", "publishDate" (dd.MM.yyyy), "columns": [{"Name", "DataType", "Description"}],
/// "rows": [[значения в порядке колонок]]}]}]}.
/// </summary>
public static class FfomsHost
{
    public static void Map(WebApplication app, string file)
    {
        var fedPackId = JsonNode.Parse(File.ReadAllText(file))!["fedPackId"]!.GetValue<int>();
        var refbooks = Refbooks(file);
        var host = app.MapGroup("/ffoms");

        JsonNode? Find(string? code, string? version = null) =>
            refbooks.FirstOrDefault(x => Text(x, "code") == code) is { } refbook && version is not null
                ? Versions(refbook).FirstOrDefault(x => Text(x, "version") == version)
                : refbooks.FirstOrDefault(x => Text(x, "code") == code);

        host.MapGet("fedPackDictionaryVersions", () => Json(new
        {
            fedPackDictionaryVersions = new[]
            {
                new
                {
                    fedPackId,
                    dictionaryVersions = refbooks.Select(x => new { code = Text(x, "code"), name = Text(x, "name"), version = Text(Versions(x!).FirstOrDefault(), "version") })
                }
            }
        }));

        host.MapGet("versions", (string identifier, int? page, int? size) =>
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

        host.MapGet("structure", (string identifier, string version) =>
            Find(identifier, version) is { } found ? Json(new { Columns = found["columns"] }) : Json(new { }, 404));

        // Строка данных — массив пар колонка/значение, первой идёт служебная SYS_RECORDID.
        host.MapGet("data", (string identifier, string version, int page, int size) =>
        {
            if (Find(identifier, version) is not { } found)
                return Json(new { }, 404);
            var columns = found["columns"]!.AsArray().Select(x => Text(x, "Name")).ToList();
            var rows = found["rows"]!.AsArray().Select((row, i) => new[] { new { column = "SYS_RECORDID", value = (string?)(i + 1).ToString() } }
                .Concat(row!.AsArray().Select((x, j) => new { column = columns[j], value = x?.GetValue<string>() })));
            return Json(new { total = found["rows"]!.AsArray().Count, list = Page(rows, page, size) });
        });

        app.MapGet("/ffoms-portal/data", (HttpRequest request) => Json(new
        {
            list = refbooks.Where(x => request.Query["pageId"] == "refbookList" && Text(x, "code") == request.Query["filter.code"])
                .Select(x => new { code = Text(x, "code"), fullName = Text(x, "fullName") })
        }));
    }
}
