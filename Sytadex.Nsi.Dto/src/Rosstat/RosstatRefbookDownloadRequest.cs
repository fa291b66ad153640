namespace Sytadex.Nsi.Dto.Rosstat;

/// <summary>
/// Запрос на загрузку паспорта справочника Росстата
/// </summary>
public class RosstatRefbookDownloadRequest
{
    /// <summary>
    /// Возвращает или задает код справочника
    /// </summary>
    public string Code { get; set; }
}
