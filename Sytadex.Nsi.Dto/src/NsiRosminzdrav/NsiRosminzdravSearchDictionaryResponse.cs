using System.Collections.Generic;

namespace Sytadex.Nsi.Dto.NsiRosminzdrav;

/// <summary>
/// Ответ поиска справочников ФРНСИ
/// </summary>
public class NsiRosminzdravSearchDictionaryResponse
{
    /// <summary>
    /// Возвращает или задает общее количество справочников
    /// </summary>
    public int TotalCount { get; set; }

    /// <summary>
    /// Возвращает или задает справочники
    /// </summary>
    public List<NsiRosminzdravSearchDictionaryItemResponse> Items { get; set; }
}
