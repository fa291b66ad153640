/*
 * Abstract base for protocol steps, stored as polymorphic JSON where the "!t" property names the
 * concrete class and each step runs against a shared ProtocolContext.
 */
using System.Text.Json.Serialization;

namespace Sytadex.Nsi.Application.Protocol.Act;

/// <summary>
/// Discriminator values are the class names via nameof, so renaming a derived class changes what
/// its stored JSON must contain.
/// </summary>
[JsonPolymorphic(TypeDiscriminatorPropertyName = "!t")]
[JsonDerivedType(typeof(CSharpProtocolAct), nameof(CSharpProtocolAct))]
[JsonDerivedType(typeof(RefbookAliasProtocolAct), nameof(RefbookAliasProtocolAct))]
[JsonDerivedType(typeof(ScriptProtocolAct), nameof(ScriptProtocolAct))]
[JsonDerivedType(typeof(NewMinorVersionMisRefbookProtocolAct), nameof(NewMinorVersionMisRefbookProtocolAct))]
[JsonDerivedType(typeof(UnloadToSyreRexProtocolAct), nameof(UnloadToSyreRexProtocolAct))]
[JsonDerivedType(typeof(MisRefbookKafkaProducerProtocolAct), nameof(MisRefbookKafkaProducerProtocolAct))]
public abstract class ProtocolActBase
{
    public abstract System.Threading.Tasks.Task ExecuteAsync(ProtocolContext context,
        System.Threading.CancellationToken cancellationToken);

    public string Name { get; set; }

    public bool Disabled { get; set; }
}
