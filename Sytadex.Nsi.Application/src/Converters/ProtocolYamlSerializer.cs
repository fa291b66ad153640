/*
 * Converts Protocol objects to and from camelCase YAML, with both directions sharing the same
 * converters for protocol content and DateTimeOffset values. The builders are set up once in the
 * constructor and reused by every call. Serialization leaves out null properties, then rewrites
 * each double-quoted script value as a literal block so that multi-line scripts read as plain
 * text.
 */
using Sytadex.Nsi.Application.Protocol;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;

namespace Sytadex.Nsi.Application.Converters;

public class ProtocolYamlSerializer
{
    private readonly IDeserializer _deserializer;
    private readonly ISerializer _serializer;

    public ProtocolYamlSerializer()
    {
        // Unknown keys are skipped, so YAML with extra fields still loads.
        _deserializer = new DeserializerBuilder()
            .WithNamingConvention(CamelCaseNamingConvention.Instance)
            .WithTypeConverter(new ProtocolYamlConverter())
            .WithTypeConverter(new ShortDateTimeOffsetConverter())
            .IgnoreUnmatchedProperties()
            .Build();

        _serializer = new SerializerBuilder()
            .WithNamingConvention(CamelCaseNamingConvention.Instance)
            .WithTypeConverter(new ProtocolYamlConverter())
            .WithTypeConverter(new ShortDateTimeOffsetConverter())
            .ConfigureDefaultValuesHandling(DefaultValuesHandling.OmitNull)
            .Build();
    }

    public string Serialize(Protocol.Protocol protocol)
    {
        string yaml = _serializer.Serialize(protocol);
        // This is a text pass over finished YAML, so it must run after the serializer and not
        // before.
        yaml = ConvertLongStringsToLiteralBlocks(yaml);
        return yaml;
    }

    private string ConvertLongStringsToLiteralBlocks(string yaml)
    {
        var lines = yaml.Split('\n').ToList();
        var result = new List<string>();

        for (int i = 0; i < lines.Count; i++)
        {
            var line = lines[i];
            var trimmedLine = line.TrimStart();

            // Only script values that start with a double quote are rewritten; plain or
            // already-block values pass through as they are.
            if (trimmedLine.StartsWith("script: \""))
            {
                // The key's own indentation is kept so the rewritten block stays under the same
                // parent mapping.
                var indent = line.Length - trimmedLine.Length;
                var indentStr = new string(' ', indent);

                var fullString = line;
                // A quoted value that spans several lines is gathered until a line ends with a
                // quote, and the loop index moves past those lines.
                if (!line.TrimEnd().EndsWith("\""))
                {
                    i++;
                    while (i < lines.Count)
                    {
                        fullString += "\n" + lines[i];
                        if (lines[i].TrimEnd().EndsWith("\""))
                        {
                            break;
                        }
                        i++;
                    }
                }

                int startQuote = fullString.IndexOf('"');
                int endQuote = fullString.LastIndexOf('"');

                // Content is null when there is no quote pair or when unescaping fails, and then
                // the gathered text is written back unchanged.
                string content = startQuote >= 0 && endQuote > startQuote
                    ? UnescapeDoubleQuoted(fullString.Substring(startQuote + 1, endQuote - startQuote - 1))
                    : null;

                if (content != null)
                {
                    // For example, script: "a\nb" at indent 4 becomes "script: |-" at indent 4
                    // with lines a and b at indent 6, and "|-" keeps the last line from gaining a
                    // newline.
                    result.Add(indentStr + "script: |-");
                    var contentLines = content.Split('\n');
                    foreach (var contentLine in contentLines)
                    {
                        result.Add(indentStr + "  " + contentLine);
                    }
                }
                else
                {
                    result.Add(fullString);
                }
            }
            else
            {
                result.Add(line);
            }
        }

        return string.Join('\n', result);
    }

    /// <summary>
    /// Returns the unescaped text, or null as a signal to keep the quoted form; a single backslash
    /// at the end is copied literally.
    /// </summary>
    private static string UnescapeDoubleQuoted(string s)
    {
        var sb = new System.Text.StringBuilder(s.Length);
        for (int k = 0; k < s.Length; k++)
        {
            char c = s[k];
            if (c == '\\' && k + 1 < s.Length)
            {
                switch (s[k + 1])
                {
                    case 'n': sb.Append('\n'); k++; continue;
                    case 't': sb.Append('\t'); k++; continue;
                    case '"': sb.Append('"'); k++; continue;
                    case '\\': sb.Append('\\'); k++; continue;
                }
                // Other escapes (\r, \a, \u...) have no literal block form: the quoted string is kept.
                return null;
            }
            sb.Append(c);
        }
        return sb.ToString();
    }

    public Protocol.Protocol Deserialize(string yaml)
    {
        return _deserializer.Deserialize<Protocol.Protocol>(yaml);
    }
}
