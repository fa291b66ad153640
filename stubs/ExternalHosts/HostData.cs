// Часть стенда внешних реестров ExternalHosts (см. Program.cs): не настоящий реестр.
using System.IO.Compression;
using System.Text;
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

    /// <summary>
    /// Текст CSV: строка заголовка (если задана) и строки значений; значение с разделителем, кавычкой
    /// или переводом строки берётся в кавычки.
    /// </summary>
    public static string Csv(IEnumerable<string>? header, JsonArray rows, char delimiter = ';')
    {
        static string Quote(string? value, char delimiter) =>
            value is null ? "" : value.IndexOfAny([delimiter, '"', '\n', '\r']) < 0 ? value : "\"" + value.Replace("\"", "\"\"") + "\"";
        var csv = new StringBuilder();
        if (header is not null)
            csv.AppendLine(string.Join(delimiter, header.Select(x => Quote(x, delimiter))));
        foreach (var row in rows)
            csv.AppendLine(string.Join(delimiter, row!.AsArray().Select(x => Quote(x?.GetValue<string>(), delimiter))));
        return csv.ToString();
    }

    /// <summary>
    /// Архив zip с одним файлом в UTF-8.
    /// </summary>
    public static byte[] Zip(string entry, string text)
    {
        using var zip = new MemoryStream();
        using (var archive = new ZipArchive(zip, ZipArchiveMode.Create))
        using (var writer = new StreamWriter(archive.CreateEntry(entry).Open(), new UTF8Encoding(false)))
            writer.Write(text);
        return zip.ToArray();
    }
}
