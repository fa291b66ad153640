/*
 * Immutable description of one refbook event to publish. It holds the refbook code and version,
 * the topic and event names, and a KafkaEventPublishRefbookTypeEnum value, all fixed at
 * construction.
 */
using Sytadex.Nsi.Dto.KafkaEvent;

namespace Sytadex.Nsi.Application.Service.QueueTask;

public class QueueTaskKafkaEventPublishRefbookContext
{
    public QueueTaskKafkaEventPublishRefbookContext(string refbookCode, string refbookVersion, string topicName, string eventName, KafkaEventPublishRefbookTypeEnum type)
    {
        RefbookCode = refbookCode;
        RefbookVersion = refbookVersion;
        TopicName = topicName;
        EventName = eventName;
        Type = type;
    }
    
    public string RefbookCode { get; }
    
    public string RefbookVersion { get; }
    
    public string TopicName { get; }
    
    public string EventName { get; }
    
    public KafkaEventPublishRefbookTypeEnum Type { get; }
}
