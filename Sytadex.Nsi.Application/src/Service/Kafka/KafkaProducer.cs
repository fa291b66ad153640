using System.Text.Json;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Dto.KafkaEvent;
using Confluent.Kafka;

namespace Sytadex.Nsi.Application.Service.Kafka;

/// <summary>
/// Класс для передачи сообщений в kafka
/// </summary>
public class KafkaProducer : IKafkaProducer
{
	private readonly ProducerConfig _producerConfig;

	private Error? _deliveryError;

	public  IKafkaEventFactoryService KafkaEventFactoryService { get; }

	public string Suffix { get; set; } = string.Empty;

	/// <summary>
	/// конструктор.
	/// </summary>
	/// <param name="nsiApplicationInitOptions">параметры</param>
	public KafkaProducer(NsiApplicationInitOptions nsiApplicationInitOptions ,IKafkaEventFactoryService kafkaEventFactoryService)
	{
		// All in-sync replicas must confirm each message. A send is retried up to 10 times,
		// starting with a 1.5 s backoff.
		_producerConfig = new ProducerConfig
		{
			MessageSendMaxRetries = 10,
			RetryBackoffMs = 1500,
			MessageMaxBytes = 5000000,
			BootstrapServers = nsiApplicationInitOptions.Kafka.BootstrapServers,
			SaslMechanism = SaslMechanism.Plain,
			Acks = Acks.All,
			CompressionType = CompressionType.Snappy,
			LingerMs = nsiApplicationInitOptions.Kafka.LingerMs,
			BatchSize = nsiApplicationInitOptions.Kafka.BatchSize,
			QueueBufferingMaxKbytes = nsiApplicationInitOptions.Kafka.QueueBufferingMaxKbytes,
			QueueBufferingMaxMessages = nsiApplicationInitOptions.Kafka.QueueBufferingMaxMessages
		};

		// SASL over TLS is used only when both username and password are non-blank; otherwise the
		// connection is plaintext.
		if (!string.IsNullOrWhiteSpace(nsiApplicationInitOptions.Kafka.SaslUsername) && !string.IsNullOrWhiteSpace(nsiApplicationInitOptions.Kafka.SaslPassword))
		{
			_producerConfig.SecurityProtocol = SecurityProtocol.SaslSsl;
			_producerConfig.SaslUsername = nsiApplicationInitOptions.Kafka.SaslUsername;
			_producerConfig.SaslPassword = nsiApplicationInitOptions.Kafka.SaslPassword;
		}
		else
		{
			_producerConfig.SecurityProtocol = SecurityProtocol.Plaintext;
		}

		this.KafkaEventFactoryService = kafkaEventFactoryService;
		this.Suffix = nsiApplicationInitOptions.Kafka.Suffix;
	}

	/// <summary>
	/// Добавление сообщения в топик.
	/// </summary>
	/// <param name="topic">топик.</param>
	/// <param name="kafkaEvent">событие.</param>
	/// <param name="cancellationToken">токен отмены.</param>
	public void Produce(string topic , KafkaEvent kafkaEvent, CancellationToken cancellationToken = default)
	{
		// Each call builds and disposes its own producer, so Flush must finish before disposal.
		using var producer = GetProducer();

		this.ProduceEntity(producer, topic, kafkaEvent);

		// Flush blocks until queued messages are delivered or have failed, or until the token is
		// cancelled.
		producer.Flush(cancellationToken);
		this.ThrowIfDeliveryFailed();
	}

	/// <summary>
	/// Бросает исключение, если брокер не принял сообщение, отправленное после последнего GetProducer.
	/// Вызывать после Flush.
	/// </summary>
	public void ThrowIfDeliveryFailed()
	{
		var error = Interlocked.Exchange(ref _deliveryError, null);
		if (error != null)
		{
			throw new KafkaException(error);
		}
	}

	/// <summary>
	/// Получить продюсера с соединением к kafka
	/// </summary>
	/// <returns></returns>
	public IProducer<string, string> GetProducer()
	{
		_deliveryError = null;
		return new ProducerBuilder<string, string>(_producerConfig).Build();
	}

	/// <summary>
	/// Добавить мероприятие в топик.
	/// </summary>
	/// <param name="producer">producer.</param>
	public void ProduceEntity(IProducer<string, string> producer, string topic , KafkaEvent kafkaEvent ,  List<Header>? headers = null)
	{
		JsonSerializerOptions options = new JsonSerializerOptions
		{
			PropertyNamingPolicy = JsonNamingPolicy.CamelCase
		};

		var value = JsonSerializer.Serialize(kafkaEvent , options);

		var storedHeaders = new Headers();

		// The eventName header always comes first, and caller headers follow in list order.
		// Non-ASCII characters in the name become '?'.
		storedHeaders.Add(new Header("eventName", System.Text.Encoding.ASCII.GetBytes(kafkaEvent.EventName)));

		if (headers != null)
		{
			foreach (var header in headers)
			{
				storedHeaders.Add(header);
			}
		}

		// No key is set. The suffix is appended to the topic, e.g. "refbooks" + "-dev" gives
		// "refbooks-dev".
		producer.Produce(topic + this.Suffix, new Message<string, string>
		{
			Value = value,
			Headers = storedHeaders
		}, deliveryReport =>
		{
			// Broker delivery failures arrive here after Produce returns, on the producer's poll
			// thread, where an exception would not reach the caller. The first failure is kept
			// and thrown by ThrowIfDeliveryFailed after Flush.
			if (deliveryReport.Error.Code != ErrorCode.NoError)
			{
				Console.WriteLine($"Failed to deliver message: {deliveryReport.Error.Reason}");
				Interlocked.CompareExchange(ref _deliveryError, deliveryReport.Error, null);
			}
		});;
	}
}
