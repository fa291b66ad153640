namespace Sytadex.Nsi.Dto.NsiRosminzdrav;

/// <summary>
/// Справочник ФРНСИ
/// </summary>
public class NsiRosminzdravSearchDictionaryItemResponse
{
    /// <summary>
    /// Возвращает или задает OID справочника
    /// </summary>
    public string Oid { get; set; }

    /// <summary>
    /// Возвращает или задает краткое наименование справочника
    /// </summary>
    public string ShortName { get; set; }

    /// <summary>
    /// Возвращает или задает признак загруженного справочника
    /// </summary>
    public bool IsLoaded { get; set; }
}
