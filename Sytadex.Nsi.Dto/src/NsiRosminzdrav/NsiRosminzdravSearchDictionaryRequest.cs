namespace Sytadex.Nsi.Dto.NsiRosminzdrav;

/// <summary>
/// Запрос поиска справочников ФРНСИ
/// </summary>
public class NsiRosminzdravSearchDictionaryRequest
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
    /// Возвращает или задает идентификатор (OID) справочника
    /// </summary>
    public string Identifier { get; set; }

    /// <summary>
    /// Возвращает или задает наименование справочника
    /// </summary>
    public string Name { get; set; }
}
