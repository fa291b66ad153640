namespace Sytadex.Nsi.Dto.NsiFfoms;

/// <summary>
/// Запрос списка версий справочника ФФОМС
/// </summary>
public class NsiFfomsVersionRequest
{
    /// <summary>
    /// Возвращает или задает код справочника
    /// </summary>
    public string Identifier { get; set; }

    /// <summary>
    /// Возвращает или задает номер страницы
    /// </summary>
    public int PageNumber { get; set; }

    /// <summary>
    /// Возвращает или задает размер страницы
    /// </summary>
    public int PageSize { get; set; }
}
