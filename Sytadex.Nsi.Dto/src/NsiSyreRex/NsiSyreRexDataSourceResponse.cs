using System.Collections.Generic;

namespace Sytadex.Nsi.Dto.NsiSyreRex;

/// <summary>
/// Ответ со списком источников данных SyreRex
/// </summary>
public class NsiSyreRexDataSourceResponse
{
    /// <summary>
    /// Возвращает или задает источники данных
    /// </summary>
    public IEnumerable<NsiSyreRexDataSourceItemResponse> Items { get; set; }
}
