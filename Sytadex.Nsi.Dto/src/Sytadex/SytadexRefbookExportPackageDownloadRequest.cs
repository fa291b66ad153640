namespace Sytadex.Nsi.Dto.Sytadex;

/// <summary>
/// Запрос на загрузку файла пакета экспорт
/// </summary>
public class SytadexRefbookExportPackageDownloadRequest
{
    /// <summary>
    /// Возвращает или задает имя источника данных
    /// </summary>
    public string DataSourceName { get; set; }
    /// <summary>
    /// Возвращает или задает идентификатор пакета экспорт
    /// </summary>
    public int ExportPackageId { get; set; }
    /// <summary>
    /// Возвращает или задает флаг валидации предыдущего пакета
    /// </summary>
    public bool ValidatePreviousPackage { get; set; }
    /// <summary>
    /// Возвращает или задает флаг расчета зависимых данных
    /// </summary>
    public bool ExecuteRelatedProtocols { get; set; }
    /// <summary>
    /// Возвращает или задает флаг публикации сообщений в кафку
    /// </summary>
    public bool KafkaPublish { get; set; }
}
