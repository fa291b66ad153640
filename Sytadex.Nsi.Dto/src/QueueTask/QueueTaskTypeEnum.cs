namespace Sytadex.Nsi.Dto.QueueTask;

/// <summary>
/// Тип задачи в очереди
/// </summary>
public enum QueueTaskTypeEnum
{
    /// <summary>
    /// Публикация справочников в кафку
    /// </summary>
    KafkaEventPublishRefbook,
    /// <summary>
    /// Обновление выгрузки справочника
    /// </summary>
    RefbookRelease,
    /// <summary>
    /// Загрузка версий данных ФРНСИ
    /// </summary>
    FrnsiRefbookVersionDownload,
    /// <summary>
    /// Загрузка версий данных ФФОМС
    /// </summary>
    FfomsRefbookVersionDownload,
    /// <summary>
    /// Загрузка версий данных ЕСКЛП
    /// </summary>
    EsklpRefbookVersionDownload,
    /// <summary>
    /// Загрузка версии справочников ТрастМед.
    /// </summary>
    SyreRexRefbookVersionDownload,
    /// <summary>
    /// Загрузка версии внутреннего справочника
    /// </summary>
    SytadexRefbookVersionDownload,
    /// <summary>
    /// Выгрузка справочников в МИС
    /// </summary>
    SytadexRefbookVersionUnloadToMis,
    /// <summary>
    /// Задача расчета протоколов
    /// </summary>
    ProtocolRun,
    /// <summary>
    /// Генерация пакетов экспорт
    /// </summary>
    ExportPackageGenerate,
    /// <summary>
    /// Загрузка пакетов импорт
    /// </summary>
    ImportPackageDownload,
    /// <summary>
    /// Загрузки пакетов экспорт
    /// </summary>
    SytadexRefbookExportPackageDownload,
    /// <summary>
    /// Загрузка версий данных ЕСНСИ
    /// </summary>
    EsnsiRefbookVersionDownload,
    /// <summary>
    /// Задача обработки архива росстат
    /// </summary>
    RosstatRefbookVersionDownload,
    /// <summary>
    /// Задача по очистке таблицы аудита
    /// </summary>
    AuditLogVacuum
}
