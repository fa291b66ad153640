namespace Sytadex.Nsi.Dto.NsiRosminzdrav;

/// <summary>
/// Запрос списка версий справочника ФРНСИ
/// </summary>
public class NsiRosminzdravVersionsRequest
{
    /// <summary>
    /// Возвращает или задает идентификатор (OID) справочника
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
