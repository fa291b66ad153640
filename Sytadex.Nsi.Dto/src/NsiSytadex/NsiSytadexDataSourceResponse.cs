using System.Collections.Generic;

namespace Sytadex.Nsi.Dto.NsiSytadex;

/// <summary>
/// Ответ со списком источников данных внутренних справочников
/// </summary>
public class NsiSytadexDataSourceResponse
{
    /// <summary>
    /// Возвращает или задает источники данных
    /// </summary>
    public IEnumerable<NsiSytadexDataSourceItemResponse> Items { get; set; }
}
