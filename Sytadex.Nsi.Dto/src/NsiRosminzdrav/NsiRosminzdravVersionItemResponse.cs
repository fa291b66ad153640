namespace Sytadex.Nsi.Dto.NsiRosminzdrav;

/// <summary>
/// Версия справочника ФРНСИ
/// </summary>
public class NsiRosminzdravVersionItemResponse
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
