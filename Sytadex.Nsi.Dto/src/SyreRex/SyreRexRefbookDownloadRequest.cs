namespace Sytadex.Nsi.Dto.SyreRex;

/// <summary>
/// Запрос на загрузку данных справочника.
/// </summary>
public class SyreRexRefbookDownloadRequest
{
    /// <summary>
    /// Возвращает или задает имя источника данных.
    /// </summary>
    public string DataSourceName { get; set; }

    /// <summary>
    /// Возвращает или задает код справочника.
    /// </summary>
    public string Code { get; set; }
}
