/*
 * Base for protocol parameters, serialized polymorphically with a "!t" property that holds the
 * derived class name.
 */
using System.Text.Json.Serialization;

namespace Sytadex.Nsi.Application.Protocol.Parameter;

[JsonPolymorphic(TypeDiscriminatorPropertyName = "!t")]
[JsonDerivedType(typeof(FileProtocolParameter), nameof(FileProtocolParameter))]
public abstract class ProtocolParameterBase
{
    public string Name { get; set; }
    public bool Disabled { get; set; }
}
