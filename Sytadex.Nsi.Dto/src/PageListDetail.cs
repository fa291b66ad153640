namespace Sytadex.Nsi.Dto;

/// <summary>
/// Сведения о странице списка
/// </summary>
public class PageListDetail
{
    /// <summary>
    /// Возвращает или задает общее количество записей
    /// </summary>
    public int TotalCount { get; set; }

    /// <summary>
    /// Возвращает или задает номер страницы
    /// </summary>
    public int PageNumber { get; set; }

    /// <summary>
    /// Возвращает или задает размер страницы
    /// </summary>
    public int PageSize { get; set; }
}
