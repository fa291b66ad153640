using Microsoft.Extensions.Primitives;

using System.Collections.Generic;

namespace Sytadex.Nsi.Application.Protocol.Values;

public class StringValuesProtocolValueContext(StringValues stringValues) : ProtocolValueContextBase
{
    public StringValues StringValues { get; set; } = stringValues;

    public override Dictionary<string, string> GetAlias()
    {
        return [];
    }
}
