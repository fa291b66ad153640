using Sytadex.Nsi.Dto.QueueTask;

namespace Sytadex.Nsi.Dto.Frnsi;

/// <summary>
/// Запрос в очередь для загрузки версии справочников ФРНСИ
/// </summary>
public class QueueFrnsiRefbookVersionDownloadRequest : BaseQueueRequest
{
    /// <summary>
    /// Возвращает версию справочников ФРНСИ
    /// </summary>
    public string Version { get; set; }
}
