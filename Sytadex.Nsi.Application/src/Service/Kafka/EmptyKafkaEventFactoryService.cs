/*
 * Builds Kafka events where Kafka is not configured. Both interface methods hand their arguments
 * unchanged to one private KafkaEventFactoryService, so the events have the same shape as the real
 * factory's but carry an empty application id.
 */
using System.Text.Json.Nodes;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto.KafkaEvent;
using Sytadex.Nsi.Dto.PublishEvent;

namespace Sytadex.Nsi.Application.Service.Kafka;

/// <summary>
/// Фабрика событий кафка, когда кафка не настроена: строит те же события с пустым идентификатором приложения.
/// </summary>
public class EmptyKafkaEventFactoryService : IKafkaEventFactoryService
{
    /// <summary>
    /// The wrapped factory gets its own options object instead of injected settings, and only
    /// Kafka.ApplicationId is set on it. No configuration is needed to build events this way.
    /// </summary>
    private readonly KafkaEventFactoryService _kafkaEventFactoryService = new(new NsiApplicationInitOptions
    {
        Kafka = new NsiApplicationInitKafkaOptions { ApplicationId = string.Empty }
    });

    /// <inheritdoc />
    public KafkaEvent CreateByAuditLog(AuditLogEntity auditLogEntity, RefbookVersionEntity refbookVersion)
    {
        // The result is exactly what the wrapped factory returns for these arguments.
        return _kafkaEventFactoryService.CreateByAuditLog(auditLogEntity, refbookVersion);
    }

    /// <inheritdoc />
    public KafkaEvent CreatePublishRefbookEvent(
        KafkaEventPublishRefbookRequest kafkaEventPublishRefbookRequest,
        string version,
        IEnumerable<KafkaEvent.RefbookVersionMeta> refbookVersionMetas,
        JsonNode eventData)
    {
        return _kafkaEventFactoryService.CreatePublishRefbookEvent(kafkaEventPublishRefbookRequest, version, refbookVersionMetas, eventData);
    }
}
