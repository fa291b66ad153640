/*
 * Base for protocol run events, serialized as polymorphic JSON. The "!t" property holds the
 * derived class name, and only the four registered subtypes can round-trip. Serializing an
 * unregistered subtype through the base type fails.
 */
using System.Text.Json.Serialization;

namespace Sytadex.Nsi.Application.Protocol.RunEvent;

[JsonPolymorphic(TypeDiscriminatorPropertyName = "!t")]
[JsonDerivedType(typeof(RefbookLastVersionSuccessDownloadProtocolRunEvent),
    nameof(RefbookLastVersionSuccessDownloadProtocolRunEvent))]
[JsonDerivedType(typeof(MisRefbookEntityChangeProtocolRunEvent),
    nameof(MisRefbookEntityChangeProtocolRunEvent))]
[JsonDerivedType(typeof(ProtocolSuccessExecuteProtocolRunEvent), nameof(ProtocolSuccessExecuteProtocolRunEvent))]
[JsonDerivedType(typeof(ImportPackageProtocolRunEvent), nameof(ImportPackageProtocolRunEvent))]
public abstract class ProtocolRunEventBase
{
    public bool Disabled { get; set; }
}
