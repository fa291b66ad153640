namespace Sytadex.Nsi.Dto.NsiRosstat;

/// <summary>
/// Справочник Росстата
/// </summary>
public class NsiRosstatRefbookItemResponse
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
