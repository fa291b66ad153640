using System.Collections.Generic;

namespace Sytadex.Nsi.Dto.NsiRosstat;

/// <summary>
/// Ответ со списком справочников Росстата
/// </summary>
public class NsiRosstatRefbookResponse
{
    /// <summary>
    /// Возвращает или задает общее количество справочников
    /// </summary>
    public int TotalCount { get; set; }

    /// <summary>
    /// Возвращает или задает справочники
    /// </summary>
    public List<NsiRosstatRefbookItemResponse> Items { get; set; }
}
