namespace Sytadex.Nsi.Dto.ImportPackage;

/// <summary>
/// Представляет запрос на загрузку пакета импорта
/// </summary>
public class ImportPackageDownloadRequest
{
    /// <summary>
    /// Возвращает или задает флаг проверки актуальности буфера
    /// </summary>
    public bool ValidatePreviousPackage { get; set; }
    /// <summary>
    /// Возвращает или задает флаг публикации изменений справочников в кафку
    /// </summary>
    public bool KafkaPublish { get; set; }
    /// <summary>
    /// Возвращает или задает флаг расчитавать зависимые данные
    /// </summary>
    public bool ExecuteRelatedProtocols { get; set; }
    /// <summary>
    /// Возвращает или задает имя файла
    /// </summary>
    public string FileName { get; set; }
}
