using Sytadex.Nsi.Dto.QueueTask;

namespace Sytadex.Nsi.Dto.Esklp;

/// <summary>
/// Запрос в очередь для загрузки новейщей версии справочников ЕСКЛП
/// </summary>
public class QueueEsklpRefbookVersionDownloadRequest : BaseQueueRequest
{
    /// <summary>
    /// Возвращает версию справочника ЕСКЛП
    /// </summary>
    public string Version { get; set; }
    /// <summary>
    /// Возвращает идентификатор файла в бинарном хранилище
    /// </summary>
    public string FileId { get; set; }
}
