using System.IO;

namespace Sytadex.Nsi.Dto.ExportPackage;

/// <summary>
/// Возвращает ответ с файлом пакета экспорта
/// </summary>
public class ExportPackageDownloadResponse
{
    /// <summary>
    /// Возвращает или задает файл пакета экспорт
    /// </summary>
    public Stream File { get; set; }
    /// <summary>
    /// Возвращает или задает название файла
    /// </summary>
    public string FileName { get; set; }
}
