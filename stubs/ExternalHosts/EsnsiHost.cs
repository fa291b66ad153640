// Часть стенда внешних реестров ExternalHosts (см. Program.cs): не настоящий реестр.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;
using static ExternalHosts.HostData;

namespace ExternalHosts;

/// <summary>
/// ЕСНСИ (rest/ext/v1) под префиксом /esnsi: список классификаторов, паспорт, структура, файл данных
/// (zip с CSV) и запрос на подготовку файла. Файл данных: {"classifiers": [{"id", "name", "version",
/// "createdAt", "fileReady" (false — файл отдаётся пустым, пока его не запросят через /request),
/// "attributes": [атрибуты структуры], "rows": [[значения в порядке атрибутов]]}]}.
/// </summary>
public static class EsnsiHost
{
    public static void Map(WebApplication app, string file)
    {
        var classifiers = JsonNode.Parse(File.ReadAllText(file))!["classifiers"]!.AsArray().Select(x => x!).ToList();
        var requested = new ConcurrentDictionary<int, bool>();
        var host = app.MapGroup("/esnsi");

        JsonNode? Find(int id) => classifiers.FirstOrDefault(x => x["id"]!.GetValue<int>() == id);

        host.MapGet("classifiers", (int pageSize, int pageNumber, string? query) =>
        {
            var found = classifiers.Where(x => query is null || Text(x, "name").Contains(query, StringComparison.OrdinalIgnoreCase))
                .OrderBy(x => Text(x, "name")).ToList();
            return Json(new
            {
                total = found.Count,
                classifiers = Page(found, pageNumber, pageSize).Select(x => new { id = x["id"]!.GetValue<int>(), name = Text(x, "name") })
            });
        });

        host.MapGet("classifiers/{id:int}", (int id) => Find(id) is { } found
            ? Json(new { classifier = new { id, name = Text(found, "name"), version = found["version"]!.GetValue<int>() }, createdAt = Text(found, "createdAt") })
            : Json(new { message = $"Классификатор {id} не найден" }, 404));

        host.MapGet("classifiers/{id:int}/structure", (int id) => Find(id) is { } found
            ? Json(new { attributes = found["attributes"] })
            : Json(new { message = $"Классификатор {id} не найден" }, 404));

        // Неготовый файл отдаётся пустым телом, как делает реестр до подготовки выгрузки.
        host.MapGet("classifiers/{id:int}/file", (int id, string extension, string encoding) =>
        {
            if (Find(id) is not { } found)
                return Results.NotFound();
            if (found["fileReady"]?.GetValue<bool>() == false && !requested.ContainsKey(id))
                return Results.Ok();

            var csv = Csv(found["attributes"]!.AsArray().Select(x => Text(x, "name")), found["rows"]!.AsArray());
            return Results.File(Zip($"{id}.csv", csv), "application/zip", $"{id}.zip");
        });

        host.MapGet("classifiers/{id:int}/request", (int id) =>
        {
            if (Find(id) is null)
                return Results.NotFound();
            requested[id] = true;
            return Results.Ok();
        });
    }
}
