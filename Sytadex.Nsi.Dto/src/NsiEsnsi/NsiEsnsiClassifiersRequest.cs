namespace Sytadex.Nsi.Dto.NsiEsnsi;

/// <summary>
/// Запрос списка классификаторов ЕСНСИ
/// </summary>
public class NsiEsnsiClassifiersRequest
{
    /// <summary>
    /// Возвращает или задает размер страницы
    /// </summary>
    public int PageSize { get; set; }

    /// <summary>
    /// Возвращает или задает номер страницы
    /// </summary>
    public int PageNumber { get; set; }

    /// <summary>
    /// Возвращает или задает поисковую строку
    /// </summary>
    public string Query { get; set; }
}
