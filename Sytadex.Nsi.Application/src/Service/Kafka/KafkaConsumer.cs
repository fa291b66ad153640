using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.DAL;
using Confluent.Kafka;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Sytadex.Nsi.Application.Service.Kafka;

/// <summary>
/// Потребитель событий справочников другого экземпляра НСИ: читает темы "nsi.&lt;код&gt;[суффикс]"
/// и передаёт пакеты сообщений в <see cref="KafkaConsumeResultHandler"/>.
/// </summary>
public class KafkaConsumer : BackgroundService
{
    /// <summary>
    /// Все темы справочников, с любым суффиксом источника.
    /// </summary>
    private const string TopicPattern = @"^nsi\..+";

    /// <summary>
    /// Наибольшее число сообщений в одном пакете.
    /// </summary>
    private const int BatchSize = 500;

    private readonly NsiApplicationInitNsiSytadexDataSourceKafkaOptions _options;
    private readonly KafkaConsumeResultHandler _handler;
    private readonly ILogger<KafkaConsumer> _logger;
    private readonly ConsumerConfig _consumerConfig;

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="options">Параметры kafka источника данных.</param>
    /// <param name="handler">Обработчик пакетов сообщений.</param>
    /// <param name="logger">Логгер.</param>
    /// <param name="context">Контекст БД. Не хранится: темы выбираются по шаблону, поэтому справочники, добавленные после запуска, тоже читаются.</param>
    public KafkaConsumer(
        NsiApplicationInitNsiSytadexDataSourceKafkaOptions options,
        KafkaConsumeResultHandler handler,
        ILogger<KafkaConsumer> logger,
        NsiDbContext context)
    {
        _options = options;
        _handler = handler;
        _logger = logger;

        // Смещения фиксируются только после обработки пакета.
        _consumerConfig = new ConsumerConfig
        {
            GroupId = options.GroupId,
            BootstrapServers = options.BootstrapServers,
            EnableAutoCommit = false,
            AutoOffsetReset = AutoOffsetReset.Earliest,
        };

        // SASL поверх TLS, как у продюсера, только когда заданы и имя, и пароль.
        if (!string.IsNullOrWhiteSpace(options.SaslUsername) && !string.IsNullOrWhiteSpace(options.SaslPassword))
        {
            _consumerConfig.SecurityProtocol = SecurityProtocol.SaslSsl;
            _consumerConfig.SaslMechanism = SaslMechanism.Plain;
            _consumerConfig.SaslUsername = options.SaslUsername;
            _consumerConfig.SaslPassword = options.SaslPassword;
        }
        else
        {
            _consumerConfig.SecurityProtocol = SecurityProtocol.Plaintext;
        }
    }

    /// <inheritdoc />
    protected override Task ExecuteAsync(CancellationToken stoppingToken)
    {
        // Consume блокирует поток, поэтому цикл идёт в отдельном потоке и не задерживает запуск хоста.
        return Task.Factory.StartNew(() => Consume(stoppingToken), stoppingToken, TaskCreationOptions.LongRunning, TaskScheduler.Default);
    }

    private void Consume(CancellationToken stoppingToken)
    {
        using var consumer = new ConsumerBuilder<Ignore, string>(_consumerConfig).Build();
        consumer.Subscribe(TopicPattern);
        _logger.LogInformation("Kafka: подписка группы '{GroupId}' на '{BootstrapServers}'", _options.GroupId, _options.BootstrapServers);

        try
        {
            while (!stoppingToken.IsCancellationRequested)
            {
                try
                {
                    // Пакет набирается, пока сообщения идут подряд, но не больше BatchSize.
                    var batch = new List<ConsumeResult<Ignore, string>>();
                    var result = consumer.Consume(stoppingToken);
                    while (result != null)
                    {
                        if (!result.IsPartitionEOF)
                        {
                            batch.Add(result);
                        }

                        result = batch.Count < BatchSize ? consumer.Consume(TimeSpan.FromSeconds(1)) : null;
                    }

                    if (batch.Count > 0)
                    {
                        _handler.Handle(batch, _options);
                        consumer.Commit();
                    }
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Kafka: ошибка чтения сообщений");
                }
            }
        }
        finally
        {
            consumer.Close();
        }
    }
}
