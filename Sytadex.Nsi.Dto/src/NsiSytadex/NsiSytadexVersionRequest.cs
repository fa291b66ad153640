namespace Sytadex.Nsi.Dto.NsiSytadex;

/// <summary>
/// Запрос списка версий внутреннего справочника
/// </summary>
public class NsiSytadexVersionRequest
{
    /// <summary>
    /// Возвращает или задает код справочника
    /// </summary>
    public string Code { get; set; }

    /// <summary>
    /// Возвращает или задает поисковую строку
    /// </summary>
    public string Term { get; set; }

    /// <summary>
    /// Возвращает или задает номер страницы
    /// </summary>
    public int PageNumber { get; set; }

    /// <summary>
    /// Возвращает или задает размер страницы
    /// </summary>
    public int PageSize { get; set; }
}
