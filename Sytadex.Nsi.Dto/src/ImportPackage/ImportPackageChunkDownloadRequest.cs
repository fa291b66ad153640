using Microsoft.AspNetCore.Http;

namespace Sytadex.Nsi.Dto.ImportPackage;

/// <summary>
/// Возвращает запрос на загрузку части пакета
/// </summary>
public class ImportPackageChunkDownloadRequest
{
    /// <summary>
    /// Возвращает или задает файл
    /// </summary>
    public IFormFile File { get; set; }

    /// <summary>
    /// Возвращает или задает текущую часть
    /// </summary>
    public int ChunkIndex { get; set; }
}
