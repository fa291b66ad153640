namespace Sytadex.Nsi.Dto.NsiSytadex;

/// <summary>
/// Источник данных внутренних справочников
/// </summary>
public class NsiSytadexDataSourceItemResponse
{
    /// <summary>
    /// Возвращает или задает имя источника данных
    /// </summary>
    public string Name { get; set; }
}
