using Sytadex.Nsi.Application.Service.QueueTask;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Dto.PublishEvent;

namespace Sytadex.Nsi.Application.Service.Kafka;

/// <summary>
/// Сервис kafka событий, когда кафка не настроена: ставит задачу в очередь так же, а при выполнении ничего не публикует.
/// </summary>
public class EmptyKafkaEventService : IKafkaEventService
{
    private readonly KafkaEventService _kafkaEventService;

    /// <summary>
    /// Конструктор.
    /// </summary>
    public EmptyKafkaEventService(NsiDbContext context, IKafkaProducer kafkaProducer, IKafkaEventFactoryService kafkaEventFactoryService, QueueTaskService queueTaskService)
    {
        _kafkaEventService = new KafkaEventService(context, kafkaProducer, kafkaEventFactoryService, queueTaskService);
    }

    /// <inheritdoc />
    public Task<Guid> QueuePublishRefbookAsync(QueueKafkaEventPublishRefbookRequest kafkaEventPublishRefbookRequest, CancellationToken cancellationToken = default)
    {
        return _kafkaEventService.QueuePublishRefbookAsync(kafkaEventPublishRefbookRequest, cancellationToken);
    }

    /// <inheritdoc />
    public Task PublishRefbookAsync(KafkaEventPublishRefbookRequest kafkaEventPublishRefbookRequest, CancellationToken cancellationToken = default)
    {
        return Task.CompletedTask;
    }
}
