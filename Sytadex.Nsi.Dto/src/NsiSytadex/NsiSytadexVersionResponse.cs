using System.Collections.Generic;

namespace Sytadex.Nsi.Dto.NsiSytadex;

/// <summary>
/// Ответ со списком версий внутреннего справочника
/// </summary>
public class NsiSytadexVersionResponse
{
    /// <summary>
    /// Возвращает или задает общее количество версий
    /// </summary>
    public int TotalCount { get; set; }

    /// <summary>
    /// Возвращает или задает версии
    /// </summary>
    public List<NsiSytadexVersionItemResponse> Items { get; set; }
}
