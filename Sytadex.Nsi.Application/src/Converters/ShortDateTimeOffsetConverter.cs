/*
 * Reads and writes YAML scalars for DateTimeOffset and nullable DateTimeOffset, writing times to
 * the millisecond with the offset included.
 */
using YamlDotNet.Core;
using YamlDotNet.Core.Events;
using YamlDotNet.Serialization;

namespace Sytadex.Nsi.Application.Converters;

/// <summary>
/// Конвертер для DateTimeOffset с уменьшенной точностью (до миллисекунд) для более компактного YAML
/// </summary>
public class ShortDateTimeOffsetConverter : IYamlTypeConverter
{
    public bool Accepts(Type type)
    {
        return type == typeof(DateTimeOffset) || type == typeof(DateTimeOffset?);
    }

    public object? ReadYaml(IParser parser, Type type, ObjectDeserializer rootDeserializer)
    {
        var scalar = parser.Consume<Scalar>();
        // Empty, "null" and "~" become null only for the nullable type; for a plain DateTimeOffset
        // they go to Parse, which throws.
        if (type == typeof(DateTimeOffset?) &&
            (string.IsNullOrEmpty(scalar.Value) || scalar.Value == "null" || scalar.Value == "~"))
        {
            return null;
        }
        return DateTimeOffset.Parse(scalar.Value);
    }

    public void WriteYaml(IEmitter emitter, object? value, Type type, ObjectSerializer serializer)
    {
        if (value is DateTimeOffset dateTimeValue)
        {
            // Fractions finer than milliseconds are dropped, and K writes the offset.
            var formattedDate = dateTimeValue.ToString("yyyy-MM-ddTHH:mm:ss.fffK");
            emitter.Emit(new Scalar(formattedDate));
        }
        else if (value == null && type == typeof(DateTimeOffset?))
        {
            // Writing "null" here matches the null markers that ReadYaml accepts.
            emitter.Emit(new Scalar("null"));
        }
    }
}
