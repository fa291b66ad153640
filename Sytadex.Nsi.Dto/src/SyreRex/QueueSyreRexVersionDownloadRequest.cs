using Sytadex.Nsi.Dto.QueueTask;

namespace Sytadex.Nsi.Dto.SyreRex;

/// <summary>
/// Запрос в очередь для загрузки справочников ТрастМед.
/// </summary>
public class QueueSyreRexVersionDownloadRequest : BaseQueueRequest
{
}
