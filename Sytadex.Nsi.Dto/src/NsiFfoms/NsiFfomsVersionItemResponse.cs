namespace Sytadex.Nsi.Dto.NsiFfoms;

/// <summary>
/// Версия справочника ФФОМС
/// </summary>
public class NsiFfomsVersionItemResponse
{
    /// <summary>
    /// Возвращает или задает номер версии
    /// </summary>
    public string Version { get; set; }

    /// <summary>
    /// Возвращает или задает признак загруженной версии
    /// </summary>
    public bool IsLoaded { get; set; }
}
