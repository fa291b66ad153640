using Sytadex.Nsi.Dto.KafkaEvent;
using Confluent.Kafka;

namespace Sytadex.Nsi.Application.Service.Kafka;

/// <summary>
/// Сервис для работы с очередью Kafka: добавление сообщений в очередь.
/// </summary>
public interface IKafkaProducer
{
    /// <summary>
    /// Фабрика событий кафка.
    /// </summary>
    IKafkaEventFactoryService KafkaEventFactoryService { get; }

    /// <summary>
    /// Отправка события в запрашиваемый топик.
    /// </summary>
    /// <param name="topic">Топик.</param>
    /// <param name="kafkaEvent">Событие.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    void Produce(string topic, KafkaEvent kafkaEvent, CancellationToken cancellationToken = default);

    /// <summary>
    /// Отправка события в запрашиваемый топик.
    /// </summary>
    /// <param name="producer">Продюсер.</param>
    /// <param name="topic">Топик.</param>
    /// <param name="kafkaEvent">Событие.</param>
    /// <param name="headers">Заголовки</param>
    void ProduceEntity(IProducer<string, string> producer, string topic, KafkaEvent kafkaEvent, List<Header>? headers = null);

    /// <summary>
    /// Получение продюсера.
    /// </summary>
    /// <returns>Продюсер.</returns>
    IProducer<string, string> GetProducer();
}
