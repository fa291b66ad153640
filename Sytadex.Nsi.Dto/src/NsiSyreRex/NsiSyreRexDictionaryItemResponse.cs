namespace Sytadex.Nsi.Dto.NsiSyreRex;

/// <summary>
/// Справочник SyreRex
/// </summary>
public class NsiSyreRexDictionaryItemResponse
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
