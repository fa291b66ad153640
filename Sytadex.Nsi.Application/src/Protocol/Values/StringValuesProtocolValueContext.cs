/*
 * Value context that wraps the StringValues passed to its constructor, written to and read from
 * JSON through StringValuesJsonConverter. It defines no aliases, so GetAlias returns a new empty
 * dictionary on each call.
 */
using Microsoft.Extensions.Primitives;
using Sytadex.Nsi.Application.Converters;

using System.Collections.Generic;

namespace Sytadex.Nsi.Application.Protocol.Values;

public class StringValuesProtocolValueContext(StringValues stringValues) : ProtocolValueContextBase
{
    [System.Text.Json.Serialization.JsonConverter(typeof(StringValuesJsonConverter))]
    public StringValues StringValues { get; set; } = stringValues;

    public override Dictionary<string, string> GetAlias()
    {
        return [];
    }
}
