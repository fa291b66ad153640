using System.Text.Json.Serialization;

namespace Sytadex.Nsi.Dto.Protocol;

/// <summary>
/// Событие запуска протокола. Свойство "!t" указывает производный тип
/// </summary>
[JsonPolymorphic(TypeDiscriminatorPropertyName = "!t")]
[JsonDerivedType(typeof(RefbookLastVersionSuccessDownloadProtocolRunEvent),
    nameof(RefbookLastVersionSuccessDownloadProtocolRunEvent))]
[JsonDerivedType(typeof(MisRefbookEntityChangeProtocolRunEvent),
    nameof(MisRefbookEntityChangeProtocolRunEvent))]
[JsonDerivedType(typeof(ProtocolSuccessExecuteProtocolRunEvent), nameof(ProtocolSuccessExecuteProtocolRunEvent))]
[JsonDerivedType(typeof(ImportPackageProtocolRunEvent), nameof(ImportPackageProtocolRunEvent))]
public abstract class ProtocolRunEventBase
{
    /// <summary>
    /// Возвращает или задает признак отключения
    /// </summary>
    public bool Disabled { get; set; }
}
