using Sytadex.Nsi.Dto.QueueTask;

namespace Sytadex.Nsi.Dto.Sytadex;

/// <summary>
/// Запрос в очередь для загрузки новейщей версии внутренних справочников
/// </summary>
public class QueueSytadexRefbookVersionDownloadRequest : BaseQueueRequest
{
    /// <summary>
    /// Возвращает версию справочников
    /// </summary>
    public string Version { get; set; }
}
