namespace Sytadex.Nsi.Dto.NsiSytadex;

/// <summary>
/// Запрос поиска внутренних справочников
/// </summary>
public class NsiSytadexSearchDictionaryRequest
{
    /// <summary>
    /// Возвращает или задает имя источника данных
    /// </summary>
    public string DataSourceName { get; set; }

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
