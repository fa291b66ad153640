namespace Sytadex.Nsi.Dto.Refbook;

/// <summary>
/// Запрос на получение файла со всеми данными версии справочника
/// </summary>
public class RefbookVersionDataDownloadFullRequest
{
    /// <summary>
    /// Возвращает или задает формат файла
    /// </summary>
    public RefbookVersionDataDownloadTypeEnum Type { get; set; }
}
