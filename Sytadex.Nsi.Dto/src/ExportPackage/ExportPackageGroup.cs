using System.Collections.Generic;

namespace Sytadex.Nsi.Dto.ExportPackage;

/// <summary>
/// Представляет группу пакета экспорт
/// </summary>
public class ExportPackageGroup
{
    /// <summary>
    /// Возвращает или задает идентификатор группы
    /// </summary>
    public int Id { get; set; }
    /// <summary>
    /// Возвращает или задает наименование группы
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// Возвращает или задает справочники для фильтра
    /// </summary>
    public List<ExportPackageGroupRefbook> Refbooks { get; set; }
}

/// <summary>
/// Представляет справочники группы пакета экспорт
/// </summary>
public class ExportPackageGroupRefbook
{
    /// <summary>
    /// Возвращает или задает идентификатор справочника
    /// </summary>
    public int Id { get; set; }
    /// <summary>
    /// Возвращает или задает код справочника
    /// </summary>
    public string Code { get; set; }
    /// <summary>
    /// Возвращает или задает имя справочника
    /// </summary>
    public string Name { get; set; }
}
