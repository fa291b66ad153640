using Sytadex.Nsi.Dto.QueueTask;

namespace Sytadex.Nsi.Dto.Refbook;

/// <summary>
/// Запрос в очередь на выпуск новой версии справочника
/// </summary>
public class QueueRefbookReleaseRequest : BaseQueueRequest
{
    /// <summary>
    /// Возвращает или задает признак сохранения предыдущей версии
    /// </summary>
    public bool IsSavePreviousVersion { get; set; }
}
