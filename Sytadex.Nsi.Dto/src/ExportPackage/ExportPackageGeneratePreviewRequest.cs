namespace Sytadex.Nsi.Dto.ExportPackage;

/// <summary>
/// Возвращает запрос превью пакета экспорт
/// </summary>
public class ExportPackageGeneratePreviewRequest
{
    /// <summary>
    /// Возвращает или задает идентификатор группы пакета экспорт
    /// </summary>
    public int ExportPackageGroupId { get; set; }
}
