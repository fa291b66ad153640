/*
 * Base for protocol value contexts, serialized as polymorphic JSON on "!t" with two registered
 * subtypes. Each subtype supplies GetAlias, a string-to-string map. The nested RefbookVersionField
 * pairs a field name with its data type, both as plain strings.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Sytadex.Nsi.Application.Protocol.Values;

[JsonPolymorphic(TypeDiscriminatorPropertyName = "!t")]
[JsonDerivedType(typeof(JsonChangeRecordsProtocolValueContext), nameof(JsonChangeRecordsProtocolValueContext))]
[JsonDerivedType(typeof(StringValuesProtocolValueContext), nameof(StringValuesProtocolValueContext))]
public abstract class ProtocolValueContextBase
{
    public class RefbookVersionField
    {
        public string Name { get; set; }
        public string DataType { get; set; }
    }

    public abstract Dictionary<string, string> GetAlias();
}
