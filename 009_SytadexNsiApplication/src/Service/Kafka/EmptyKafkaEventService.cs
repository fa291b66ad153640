using Sytadex.Mis.Core.Common.Exceptions;
using Sytadex.Nsi.Dto.PublishEvent;

namespace Sytadex.Nsi.Application.Service.Kafka;

/// <summary>
/// Сервис kafka событий, когда кафка не настроена: ничего не публикует.
/// </summary>
public class EmptyKafkaEventService : IKafkaEventService
{
    /// <inheritdoc />
    public Task<Guid> QueuePublishRefbookAsync(QueueKafkaEventPublishRefbookRequest kafkaEventPublishRefbookRequest, CancellationToken cancellationToken = default)
    {
        throw new DomainException("Kafka не настроена");
    }

    /// <inheritdoc />
    public Task PublishRefbookAsync(KafkaEventPublishRefbookRequest kafkaEventPublishRefbookRequest, CancellationToken cancellationToken = default)
    {
        return Task.CompletedTask;
    }
}
