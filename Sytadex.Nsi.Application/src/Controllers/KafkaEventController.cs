using Sytadex.Nsi.Application.Exceptions;
using Sytadex.Nsi.Application.Service.Kafka;
using Sytadex.Nsi.Dto.PublishEvent;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers;

/// <summary>
/// Вызовы для отправки событий в Кафку
/// </summary>
[ApiController]
[Route("kafkaEvent")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class KafkaEventController : ControllerBase
{
    /// <summary>
    /// The class-level [Authorize] means queueing an event always requires an authenticated caller.
    /// </summary>
    private readonly IKafkaEventService _kafkaEventService;
    
    public KafkaEventController(IKafkaEventService kafkaEventService)
    {
        _kafkaEventService = kafkaEventService;
    }

    /// <summary>
    /// Добавить в очередь event на публикацию данных справочника
    /// </summary>
    /// <param name="kafkaEventPublishRefbookRequest">Запрос на добавление в очередь event на публикацию данных справочника</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns></returns>
    [HttpPost("queuePublishRefbook")]
    public async Task<ActionResult<Guid>> QueuePublishRefbookAsync(QueueKafkaEventPublishRefbookRequest kafkaEventPublishRefbookRequest, 
        CancellationToken cancellationToken)
    {
        // A NoContentException from the service becomes a 204 with no Guid. Any other exception is
        // not caught here and propagates.
        try
        {
            // Under [ApiController], this unattributed complex parameter is bound from the request
            // body.
            var result = await _kafkaEventService.QueuePublishRefbookAsync(
            kafkaEventPublishRefbookRequest, 
            cancellationToken);

            return Ok(result);
        }
        catch (NoContentException)
        {
            return NoContent();
        }

    }
}
