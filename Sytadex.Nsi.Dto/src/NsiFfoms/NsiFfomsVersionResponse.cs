using System.Collections.Generic;

namespace Sytadex.Nsi.Dto.NsiFfoms;

/// <summary>
/// Ответ со списком версий справочника ФФОМС
/// </summary>
public class NsiFfomsVersionResponse
{
    /// <summary>
    /// Возвращает или задает общее количество версий
    /// </summary>
    public int Total { get; set; }

    /// <summary>
    /// Возвращает или задает версии
    /// </summary>
    public List<NsiFfomsVersionItemResponse> List { get; set; }
}
