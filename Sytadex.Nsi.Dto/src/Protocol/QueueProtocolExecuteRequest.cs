using Sytadex.Nsi.Dto.QueueTask;

namespace Sytadex.Nsi.Dto.Protocol;

/// <summary>
/// Запрос в очередь на выполнение протокола
/// </summary>
public class QueueProtocolExecuteRequest : BaseQueueRequest
{
}
