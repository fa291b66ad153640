/*
 * Builds KafkaEvent objects stamped with the configured application id, either from one audit log
 * row or from one row of a refbook being published. Both paths pass the row's JSON through
 * GetCamelCaseNode, which rebuilds the top-level object with each key renamed by the Transform
 * extension using the table or refbook code. The version is sent as a Major.Minor string, and the
 * version metas are decoded from UTF-8 bytes into text.
 */
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Service.Kafka;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto.KafkaEvent;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Sytadex.Nsi.Application.Service.Kafka;

public class KafkaEventFactoryService : IKafkaEventFactoryService
{
    /// <summary>
    /// Read once from the Kafka options in the constructor and passed as the first argument of
    /// every event built here.
    /// </summary>
    private string _applicationId;

    public KafkaEventFactoryService(NsiApplicationInitOptions nsiApplicationInitOptions)
    {
        _applicationId = nsiApplicationInitOptions.Kafka.ApplicationId;
    }

    public KafkaEvent CreateByAuditLog(AuditLogEntity auditLogEntity, RefbookVersionEntity refbookVersion)
    {
        var kafkaEvent = new KafkaEvent(_applicationId, auditLogEntity.TableName, KafkaEvent.EventTypeEnum.Publish, DateTime.Now, $"{refbookVersion.Major}.{refbookVersion.Minor}", refbookVersion.RefbookVersionMetas.Select(x => new KafkaEvent.RefbookVersionMeta
        {
            Type = x.Type,
            Value = System.Text.Encoding.UTF8.GetString(x.Value)
        }), string.Empty);

        switch (auditLogEntity.Action)
        {
            case "I":
                kafkaEvent.EventType = KafkaEvent.EventTypeEnum.Insert;
                kafkaEvent.EventData = GetCamelCaseNode(auditLogEntity.TableName, JsonNode.Parse(auditLogEntity.NewData)!);
                break;
            case "U":
                kafkaEvent.EventType = KafkaEvent.EventTypeEnum.Update;
                kafkaEvent.EventData = GetCamelCaseNode(auditLogEntity.TableName, JsonNode.Parse(auditLogEntity.NewData)!);
                break;
            case "D":
                kafkaEvent.EventType = KafkaEvent.EventTypeEnum.Delete;
                kafkaEvent.EventData = GetCamelCaseNode(auditLogEntity.TableName, JsonNode.Parse(auditLogEntity.OriginalData)!);
                break;
        }

        return kafkaEvent;
    }

    /// <summary>
    /// The event name falls back to the refbook code when EventName is null or whitespace, but key
    /// renaming always uses the refbook code.
    /// </summary>
    public KafkaEvent CreatePublishRefbookEvent(Dto.PublishEvent.KafkaEventPublishRefbookRequest kafkaEventPublishRefbookRequest, string version, IEnumerable<KafkaEvent.RefbookVersionMeta> refbookVersionMetas, JsonNode eventData)
    {
        var eventDataCamelCase = GetCamelCaseNode(kafkaEventPublishRefbookRequest.RefbookCode, eventData);

        return new KafkaEvent(_applicationId, !string.IsNullOrWhiteSpace(kafkaEventPublishRefbookRequest.EventName) ? kafkaEventPublishRefbookRequest.EventName : kafkaEventPublishRefbookRequest.RefbookCode, KafkaEvent.EventTypeEnum.Publish, DateTime.Now, version, refbookVersionMetas, string.Empty, eventDataCamelCase);
    }

    /// <summary>
    /// Returns a new object each time; a node that is not an object, such as an array or a plain
    /// value, yields an empty object. Only top-level keys are renamed, and nested values are copied
    /// unchanged.
    /// </summary>
    private JsonObject GetCamelCaseNode(string refbookCode, JsonNode node)
    {
        var newNode = new JsonObject();

        if (node is JsonObject node2)
        {
            var keys = node2.Select(x => x.Key).ToList();

            foreach (var key in keys)
            {
                var propertyName = key.Transform(refbookCode);

                // Deserializing produces a detached copy, which is needed because a JsonNode that
                // already has a parent cannot be added to another object.
                var nodeValue = JsonSerializer.Deserialize<JsonNode>(node2[key]);

                newNode.Add(propertyName, nodeValue);
            }
        }

        return newNode;
    }
}
