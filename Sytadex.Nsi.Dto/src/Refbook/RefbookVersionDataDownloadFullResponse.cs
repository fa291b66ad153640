using Sytadex.Nsi.Dto.ExportPackage;

namespace Sytadex.Nsi.Dto.Refbook;

/// <summary>
/// Ответ с файлом всех данных версии справочника (файл и его имя, как у пакета экспорта)
/// </summary>
public class RefbookVersionDataDownloadFullResponse : ExportPackageDownloadResponse
{
}
