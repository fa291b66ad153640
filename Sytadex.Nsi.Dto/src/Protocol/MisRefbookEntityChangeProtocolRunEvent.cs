namespace Sytadex.Nsi.Dto.Protocol;

/// <summary>
/// Событие запуска - изменение записи справочника МИС
/// </summary>
public class MisRefbookEntityChangeProtocolRunEvent : ProtocolRunEventBase
{
    /// <summary>
    /// Возвращает или задает код справочника МИС
    /// </summary>
    public string MisRefbookCode { get; set; }
}
