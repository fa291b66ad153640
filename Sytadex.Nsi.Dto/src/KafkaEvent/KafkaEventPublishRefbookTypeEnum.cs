namespace Sytadex.Nsi.Dto.KafkaEvent;

/// <summary>
/// Тип публикации справочника - все записи или только новые записи
/// </summary>
public enum KafkaEventPublishRefbookTypeEnum
{
    /// <summary>
    /// Все значения
    /// </summary>
    FullExport,

    /// <summary>
    /// Только новые значения
    /// </summary>
    New,

    /// <summary>
    /// Справочник МИС (шаг протокола)
    /// </summary>
    MisMkRefbook
}
