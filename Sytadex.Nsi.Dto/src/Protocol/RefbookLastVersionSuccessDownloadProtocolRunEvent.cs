namespace Sytadex.Nsi.Dto.Protocol;

/// <summary>
/// Событие запуска - успешная загрузка последней версии справочника
/// </summary>
public class RefbookLastVersionSuccessDownloadProtocolRunEvent : ProtocolRunEventBase
{
    /// <summary>
    /// Возвращает или задает код справочника
    /// </summary>
    public string RefbookCode { get; set; }
}
