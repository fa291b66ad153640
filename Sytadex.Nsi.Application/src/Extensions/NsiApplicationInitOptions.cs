using Microsoft.Extensions.Configuration;

namespace Sytadex.Nsi.Application.Extensions;

/// <summary>
/// Опции для инициализации приложения
/// </summary>
public class NsiApplicationInitOptions
{
    /// <summary>
    /// Named values kept here so every caller uses one spelling; ordinary string equality is
    /// case-sensitive.
    /// </summary>
    public const string ONCE_LAST_VERSION = "once_last";
    public const string LAST_VERSION = "last";

    /// <summary>
    /// Подключение к БД Nsi Sytadex
    /// </summary>
    public string NsiConnectionString { get; set; } = null!;

    /// <summary>
    /// Настройки Sytadex Nsi
    /// </summary>
    public NsiApplicationInitNsiSytadexOptions? NsiSytadex { get; set; }

    /// <summary>
    /// Настройки Росминздрав
    /// </summary>
    public NsiApplicationInitNsiRosminzdravOptions? NsiRosminzdrav { get; set; }

    /// <summary>
    /// Настройки ФФОМС
    /// </summary>
    public NsiApplicationInitNsiFfomsOptions? NsiFfoms { get; set; }

    /// <summary>
    /// Настройки ЕСНСИ
    /// </summary>
    public NsiApplicationInitNsiEsnsiOptions? NsiEsnsi { get; set; }

    /// <summary>
    /// Настройки Росстат
    /// </summary>
    public NsiApplicationInitNsiRosstatOptions? NsiRosstat { get; set; }

    /// <summary>
    /// Настройки ЕСКЛП
    /// </summary>
    public NsiApplicationInitNsiEsklpOptions? NsiEsklp { get; set; }

    /// <summary>
    /// Настройки ТрастМед
    /// </summary>
    public NsiApplicationInitNsiSyreRexOptions? NsiSyreRex { get; set; }

    /// <summary>
    /// Пути к файлам конфигурации протоколов
    /// </summary>
    public List<string>? InitProtocolPaths { get; set; }

    /// <summary>
    /// Секция конфигурации Keycloak
    /// </summary>
    public IConfigurationSection? KeycloakConfigurationSection { get; set; }

    /// <summary>
    /// Настройки Kafka
    /// </summary>
    public NsiApplicationInitKafkaOptions Kafka { get; set; } = null!;

    /// <summary>
    /// cron import RefBooks
    /// </summary>
    public string? RefbookImportCron { get; set; }

    /// <summary>
    /// cron export RefBooks
    /// </summary>
    public string? RefbookExportCron { get; set; }

    /// <summary>
    /// Количество обработчиков очереди
    /// </summary>
    public int QueueExecutorCount { get; set; } = 1;

    /// <summary>
    /// Папка с пакетами записей справочников
    /// </summary>
    public string? PackageDirectory { get; set; }

    /// <summary>
    /// Включает запись в аудит истории изменения справочников для ручных операций
    /// </summary>
    public bool AuditRefbookManualRecords { get; set; } = false;
}

/// <summary>
/// Настройки Kafka
/// </summary>
public class NsiApplicationInitKafkaOptions
{
    /// <summary>
    /// ApplicationId
    /// </summary>
    public string ApplicationId { get; set; } = null!;

    /// <summary>
    /// BootstrapServers
    /// </summary>
    public string BootstrapServers { get; set; } = null!;

    /// <summary>
    /// Суффикс топиков
    /// </summary>
    public string Suffix { get; set; } = string.Empty;

    /// <summary>
    /// SaslUsername
    /// </summary>
    public string? SaslUsername { get; set; } = null!;

    /// <summary>
    /// SaslPassword
    /// </summary>
    public string? SaslPassword { get; set; } = null!;

    /// <summary>
    /// Producer tuning values named after Confluent.Kafka settings: LingerMs in milliseconds,
    /// BatchSize in bytes. Each stays 0 when the section omits it.
    /// </summary>
    public double LingerMs { get; set; }
    public int BatchSize { get; set; }

    /// <summary>
    /// Producer queue limits, as total size in kilobytes and as message count. Each stays 0 when
    /// not configured.
    /// </summary>
    public int QueueBufferingMaxKbytes { get; set; }
    public int QueueBufferingMaxMessages { get; set; }
}

/// <summary>
/// Настройки Sytadex Nsi
/// </summary>
public class NsiApplicationInitNsiSytadexOptions
{
    /// <summary>
    /// Внешние источники
    /// </summary>
    public List<NsiApplicationInitNsiSytadexDataSourceOptions> DataSources { get; set; } = null!;
}

/// <summary>
/// Внешний источник
/// </summary>
public class NsiApplicationInitNsiSytadexDataSourceOptions
{
    /// <summary>
    /// Имя
    /// </summary>
    public string Name { get; set; } = null!;

    /// <summary>
    /// Суффикс
    /// </summary>
    public string Suffix { get; set; } = null!;

    /// <summary>
    /// Адрес API Sytadex Nsi
    /// </summary>
    public string NsiApiUrl { get; set; } = null!;

    /// <summary>
    /// Топики Kafka
    /// </summary>
    public NsiApplicationInitNsiSytadexDataSourceKafkaOptions Kafka { get; set; } = null!;
}

/// <summary>
/// Настройки Kafka
/// </summary>
public class NsiApplicationInitNsiSytadexDataSourceKafkaOptions
{
    /// <summary>
    /// GroupId
    /// </summary>
    public string GroupId { get; set; } = null!;

    /// <summary>
    /// BootstrapServers
    /// </summary>
    public string BootstrapServers { get; set; } = null!;

    /// <summary>
    /// SaslUsername
    /// </summary>
    public string SaslUsername { get; set; } = null!;

    /// <summary>
    /// SaslPassword
    /// </summary>
    public string SaslPassword { get; set; } = null!;
}

/// <summary>
/// Настройки Росминздрава
/// </summary>
public class NsiApplicationInitNsiRosminzdravOptions
{
    /// <summary>
    /// Url
    /// </summary>
    public string Url { get; set; } = null!;

    /// <summary>
    /// Токен
    /// </summary>
    public string Token { get; set; } = null!;
}

/// <summary>
/// Настройки ФФОМС
/// </summary>
public class NsiApplicationInitNsiFfomsOptions
{
    /// <summary>
    /// Url
    /// </summary>
    public string Url { get; set; } = null!;
    
    /// <summary>
    /// Url портала
    /// </summary>
    public string? PortalUrl { get; set; } = null!;
}

/// <summary>
/// Настройки ЕСНСИ
/// </summary>
public class NsiApplicationInitNsiEsnsiOptions
{
    /// <summary>
    /// Url
    /// </summary>
    public string Url { get; set; } = null!;
}

/// <summary>
/// Настройки Росстат
/// </summary>
public class NsiApplicationInitNsiRosstatOptions
{
    /// <summary>
    /// Url
    /// </summary>
    public string Url { get; set; } = null!;
}

/// <summary>
/// Настройки ЕСКЛП
/// </summary>
public class NsiApplicationInitNsiEsklpOptions
{
    /// <summary>
    /// Url
    /// </summary>
    public string Url { get; set; } = null!;
}

/// <summary>
/// Настройки ТрастМед
/// </summary>
public class NsiApplicationInitNsiSyreRexOptions
{
    /// <summary>
    /// Null when configuration omits DataSources; nothing here creates an empty list.
    /// </summary>
    public List<NsiApplicationInitNsiSyreRexDataSourceOptions> DataSources { get; set; }
}

/// <summary>
/// Источник ТрастМед
/// </summary>
public class NsiApplicationInitNsiSyreRexDataSourceOptions
{
    /// <summary>
    /// Имя
    /// </summary>
    public string Name { get; set; } = null!;

    /// <summary>
    /// Суффикс БД NsiSyreRex
    /// </summary>
    public string Suffix { get; set; } = null!;

    /// <summary>
    /// Строка подключения
    /// </summary>
    public string ConnectionString { get; set; } = null!;
}
