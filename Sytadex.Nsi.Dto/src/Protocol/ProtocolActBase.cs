using System.Text.Json.Serialization;

namespace Sytadex.Nsi.Dto.Protocol;

/// <summary>
/// Шаг протокола. Свойство "!t" указывает производный тип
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
    /// <summary>
    /// Возвращает или задает наименование шага
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Возвращает или задает признак отключения
    /// </summary>
    public bool Disabled { get; set; }
}
