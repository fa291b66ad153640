using Sytadex.Nsi.Dto.KafkaEvent;
using Confluent.Kafka;

namespace Sytadex.Nsi.Application.Service.Kafka;

/// <summary>
/// Продюсер, когда кафка не настроена: ничего не отправляет.
/// </summary>
public class EmptyKafkaProducer : IKafkaProducer
{
    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="kafkaEventFactoryService">Фабрика событий кафка.</param>
    public EmptyKafkaProducer(IKafkaEventFactoryService kafkaEventFactoryService)
    {
        KafkaEventFactoryService = kafkaEventFactoryService;
    }

    /// <inheritdoc />
    public IKafkaEventFactoryService KafkaEventFactoryService { get; }

    /// <inheritdoc />
    public void Produce(string topic, KafkaEvent kafkaEvent, CancellationToken cancellationToken = default)
    {
    }

    /// <inheritdoc />
    public void ProduceEntity(IProducer<string, string> producer, string topic, KafkaEvent kafkaEvent, List<Header>? headers = null)
    {
    }

    /// <inheritdoc />
    public IProducer<string, string> GetProducer()
    {
        throw new InvalidOperationException("Kafka не настроена");
    }
}
