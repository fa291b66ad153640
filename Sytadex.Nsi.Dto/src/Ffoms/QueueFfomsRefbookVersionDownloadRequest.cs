using Sytadex.Nsi.Dto.QueueTask;

namespace Sytadex.Nsi.Dto.Ffoms;

/// <summary>
/// Запрос в очередь для загрузки новейщей версии справочников ФФОМС
/// </summary>
public class QueueFfomsRefbookVersionDownloadRequest : BaseQueueRequest
{
    /// <summary>
    /// Возвращает версию справочников ФФОМС
    /// </summary>
    public string Version { get; set; }
}
