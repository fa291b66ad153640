using System.Collections.Generic;

namespace Sytadex.Nsi.Dto.ExportPackage;

/// <summary>
/// Запрос в очередь для генерации пакета экспорт
/// </summary>
public class ExportPackageGenerateRequest
{
    /// <summary>
    /// Возвращает или задает идентификатор группы пакета
    /// </summary>
    public int ExportPackageGroupId { get; set; }

    /// <summary>
    /// Возвращает или задает коды справочников для пакета
    /// </summary>
    public List<string> RefbookCodes { get; set; }
}
