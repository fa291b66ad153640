using System.Collections.Generic;

namespace Sytadex.Nsi.Dto.NsiRosminzdrav;

/// <summary>
/// Ответ со списком версий справочника ФРНСИ
/// </summary>
public class NsiRosminzdravVersionResponse
{
    /// <summary>
    /// Возвращает или задает общее количество версий
    /// </summary>
    public int TotalCount { get; set; }

    /// <summary>
    /// Возвращает или задает версии
    /// </summary>
    public List<NsiRosminzdravVersionItemResponse> Items { get; set; }
}
