using Sytadex.Nsi.Dto.PublishEvent;

namespace Sytadex.Nsi.Application.Service.Kafka;

/// <summary>
/// Сервис управления kafka событиями.
/// </summary>
public interface IKafkaEventService
{
    /// <summary>
    /// Queue the publish refbook.
    /// </summary>
    /// <param name="kafkaEventPublishRefbookRequest">kafkaEventPublishRefbookRequest.</param>
    /// <param name="cancellationToken">cancellationToken.</param>
    /// <returns>guid задания.</returns>
    Task<Guid> QueuePublishRefbookAsync(QueueKafkaEventPublishRefbookRequest kafkaEventPublishRefbookRequest, CancellationToken cancellationToken = default);

    /// <summary>
    /// Publish refbook.
    /// </summary>
    /// <param name="kafkaEventPublishRefbookRequest">kafkaEventPublishRefbookRequest.</param>
    /// <param name="cancellationToken">cancellationToken.</param>
    /// <returns>Task.</returns>
    Task PublishRefbookAsync(KafkaEventPublishRefbookRequest kafkaEventPublishRefbookRequest, CancellationToken cancellationToken = default);
}
