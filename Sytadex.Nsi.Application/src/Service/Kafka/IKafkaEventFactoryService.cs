using System.Text.Json.Nodes;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto.KafkaEvent;
using Sytadex.Nsi.Dto.PublishEvent;

namespace Sytadex.Nsi.Application.Service.Kafka;

/// <summary>
/// The IKafkaEventFactoryService interface.
/// </summary>
public interface IKafkaEventFactoryService
{
    /// <summary>
    /// Создает событие кафка по аудит-логу.
    /// </summary>
    /// <param name="auditLogEntity">Аудит-лог.</param>
    /// <param name="refbookVersion">Версия справочника, к которой производилось обращение.</param>
    /// <returns>Событие кафка.</returns>
    KafkaEvent CreateByAuditLog(AuditLogEntity auditLogEntity, RefbookVersionEntity refbookVersion);

    /// <summary>
    /// Create publish refbook event.
    /// </summary>
    /// <param name="kafkaEventPublishRefbookRequest">kafkaEventPublishRefbookRequest.</param>
    /// <param name="version">версия для события.</param>
    /// <param name="refbookVersionMetas">refbookVersionMetas.</param>
    /// <param name="eventData">eventData.</param>
    /// <returns>KafkaEvent.</returns>
    KafkaEvent CreatePublishRefbookEvent(
        KafkaEventPublishRefbookRequest kafkaEventPublishRefbookRequest,
        string version,
        IEnumerable<KafkaEvent.RefbookVersionMeta> refbookVersionMetas,
        JsonNode eventData);
}
