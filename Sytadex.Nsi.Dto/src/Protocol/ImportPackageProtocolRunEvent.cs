namespace Sytadex.Nsi.Dto.Protocol;

/// <summary>
/// Событие запуска - загрузка пакета импорта справочника
/// </summary>
public class ImportPackageProtocolRunEvent : ProtocolRunEventBase
{
    /// <summary>
    /// Возвращает или задает код справочника
    /// </summary>
    public string RefbookCode { get; set; }
}
