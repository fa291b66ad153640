namespace Sytadex.Nsi.Dto.NsiSytadex;

/// <summary>
/// Внутренний справочник
/// </summary>
public class NsiSytadexDictionaryItemResponse
{
    /// <summary>
    /// Возвращает или задает код справочника
    /// </summary>
    public string Code { get; set; }

    /// <summary>
    /// Возвращает или задает наименование справочника
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Возвращает или задает признак загруженного справочника
    /// </summary>
    public bool IsLoaded { get; set; }
}
