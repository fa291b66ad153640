using System.Collections.Generic;

namespace Sytadex.Nsi.Dto.ExportPackage;

/// <summary>
/// Представляет сохранение группы пакетов экспорт
/// </summary>
public class ExportPackageGroupSave
{
    /// <summary>
    /// Возвращает или задает наименование группы
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// Возвращает или задает идентификаторы справочников для фильта
    /// </summary>
    public List<int> RefbookIds { get; set; }
}
