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

            if (trimmedLine.StartsWith("script: \""))
            {
                var indent = line.Length - trimmedLine.Length;
                var indentStr = new string(' ', indent);

                var fullString = line;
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

                if (startQuote >= 0 && endQuote > startQuote)
                {
                    string content = fullString.Substring(startQuote + 1, endQuote - startQuote - 1);
                    content = content.Replace("\\n", "\n");

                    result.Add(indentStr + "script: |-");
                    var contentLines = content.Split('\n');
                    foreach (var contentLine in contentLines)
                    {
                        result.Add(indentStr + "  " + contentLine);
                    }
                }
                else
                {
                    result.Add(line);
                }
            }
            else
            {
                result.Add(line);
            }
        }

        return string.Join('\n', result);
    }

    public Protocol.Protocol Deserialize(string yaml)
    {
        return _deserializer.Deserialize<Protocol.Protocol>(yaml);
    }
}
