using System.Collections.Generic;

namespace Sytadex.Nsi.Dto.NsiEsklp;

/// <summary>
/// Ответ со списком файлов ЕСКЛП
/// </summary>
public class NsiEsklpFileResponse
{
    /// <summary>
    /// Возвращает или задает общее количество файлов
    /// </summary>
    public int TotalCount { get; set; }

    /// <summary>
    /// Возвращает или задает файлы
    /// </summary>
    public List<NsiEsklpFileItemResponse> Items { get; set; }
}
