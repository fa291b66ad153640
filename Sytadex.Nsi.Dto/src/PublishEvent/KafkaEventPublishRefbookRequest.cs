using Sytadex.Nsi.Dto.KafkaEvent;

namespace Sytadex.Nsi.Dto.PublishEvent;

/// <summary>
/// Запрос на публикацию справочника в Kafka
/// </summary>
public class KafkaEventPublishRefbookRequest
{
    /// <summary>
    /// Возвращает или задает код справочника
    /// </summary>
    public string RefbookCode { get; set; }

    /// <summary>
    /// Возвращает или задает версию справочника; пустая означает последнюю
    /// </summary>
    public string RefbookVersion { get; set; }

    /// <summary>
    /// Возвращает или задает имя топика
    /// </summary>
    public string TopicName { get; set; }

    /// <summary>
    /// Возвращает или задает имя события
    /// </summary>
    public string EventName { get; set; }

    /// <summary>
    /// Возвращает или задает тип публикации
    /// </summary>
    public KafkaEventPublishRefbookTypeEnum Type { get; set; }
}
