using System.Collections.Generic;

namespace Sytadex.Nsi.Dto.NsiEsnsi;

/// <summary>
/// Ответ со списком классификаторов ЕСНСИ
/// </summary>
public class NsiEsnsiClassifiersResponse
{
    /// <summary>
    /// Возвращает или задает общее количество классификаторов
    /// </summary>
    public int TotalCount { get; set; }

    /// <summary>
    /// Возвращает или задает классификаторы
    /// </summary>
    public List<NsiEsnsiClassifiersItemResponse> Items { get; set; }
}
