namespace Sytadex.Nsi.Dto.NsiSytadex;

/// <summary>
/// Версия внутреннего справочника
/// </summary>
public class NsiSytadexVersionItemResponse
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
