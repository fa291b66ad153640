using Sytadex.Nsi.Dto.QueueTask;

namespace Sytadex.Nsi.Dto.Sytadex;

/// <summary>
/// Запрос в очередь для выгрузки новейщей версии внутреннего справочника в МИС
/// </summary>
public class QueueSytadexRefbookVersionUnloadToMisRequest : BaseQueueRequest
{
    /// <summary>
    /// Возвращает версию справочников
    /// </summary>
    public string Version { get; set; }
}
