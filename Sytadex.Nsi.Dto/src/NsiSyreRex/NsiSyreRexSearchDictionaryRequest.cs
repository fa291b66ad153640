namespace Sytadex.Nsi.Dto.NsiSyreRex;

/// <summary>
/// Запрос поиска справочников SyreRex
/// </summary>
public class NsiSyreRexSearchDictionaryRequest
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
