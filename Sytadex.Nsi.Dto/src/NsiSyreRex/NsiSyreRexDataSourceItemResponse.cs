namespace Sytadex.Nsi.Dto.NsiSyreRex;

/// <summary>
/// Источник данных SyreRex
/// </summary>
public class NsiSyreRexDataSourceItemResponse
{
    /// <summary>
    /// Возвращает или задает имя источника данных
    /// </summary>
    public string Name { get; set; }
}
