/*
 * Lets System.Text.Json read and write StringValues as a plain JSON string array: reading
 * deserializes a string[] and wraps it, and writing serializes the values back out through
 * ToArray().
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Primitives;

namespace Sytadex.Nsi.Application.Converters;

/// <summary>
/// Чтение и запись <see cref="StringValues"/> как массива строк
/// </summary>
public class StringValuesJsonConverter : JsonConverter<StringValues>
{
    /// <summary>
    /// A JSON null token yields a null array, which StringValues accepts as an empty value.
    /// </summary>
    public override StringValues Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        => new(JsonSerializer.Deserialize<string[]>(ref reader, options));

    public override void Write(Utf8JsonWriter writer, StringValues value, JsonSerializerOptions options)
        => JsonSerializer.Serialize(writer, value.ToArray(), options);
}
