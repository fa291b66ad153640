using System.Text.Json.Serialization;

namespace Sytadex.Nsi.Dto.Protocol;

/// <summary>
/// Параметр протокола. Свойство "!t" указывает производный тип
/// </summary>
[JsonPolymorphic(TypeDiscriminatorPropertyName = "!t")]
[JsonDerivedType(typeof(FileProtocolParameter), nameof(FileProtocolParameter))]
public abstract class ProtocolParameterBase
{
    /// <summary>
    /// Возвращает или задает имя параметра
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Возвращает или задает признак отключения
    /// </summary>
    public bool Disabled { get; set; }
}
