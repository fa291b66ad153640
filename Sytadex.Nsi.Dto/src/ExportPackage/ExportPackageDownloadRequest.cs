namespace Sytadex.Nsi.Dto.ExportPackage;

/// <summary>
/// Возвращает запрос на загрузку файла пакета экспорт
/// </summary>
public class ExportPackageDownloadRequest
{
    /// <summary>
    /// Возвращает или задает идентификатор пакета экспорт
    /// </summary>
    public int ExportPackageId { get; set; }
}
