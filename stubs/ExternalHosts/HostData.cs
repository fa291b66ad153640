using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ExternalHosts;

/// <summary>
/// Общее для реестров стенда: чтение файла данных, порядок версий и ответ JSON без смены имён.
/// </summary>
public static class HostData
{
    private static readonly JsonSerializerOptions Plain = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    /// <summary>
    /// Справочники файла данных (массив "refbooks").
    /// </summary>
    public static JsonArray Refbooks(string file) => JsonNode.Parse(File.ReadAllText(file))!["refbooks"]!.AsArray();

    /// <summary>
    /// Строковое значение свойства узла.
    /// </summary>
    public static string Text(JsonNode? node, string name) => node?[name]?.GetValue<string>() ?? "";

    /// <summary>
    /// Версии справочника, новая первой ("major.minor" сравниваются числами).
    /// </summary>
    public static List<JsonNode> Versions(JsonNode refbook) => refbook["versions"]!.AsArray()
        .Select(x => x!)
        .OrderByDescending(x => int.Parse(Text(x, "version").Split('.')[0]))
        .ThenByDescending(x => int.Parse(Text(x, "version").Split('.')[1]))
        .ToList();

    /// <summary>
    /// Страница списка: page с единицы; без page и size — весь список.
    /// </summary>
    public static IEnumerable<T> Page<T>(IEnumerable<T> items, int? page, int? size) =>
        page is null || size is null ? items : items.Skip((page.Value - 1) * size.Value).Take(size.Value);

    /// <summary>
    /// Ответ JSON с именами свойств как они записаны.
    /// </summary>
    public static IResult Json(object value, int statusCode = 200) => Results.Json(value, Plain, statusCode: statusCode);
}
