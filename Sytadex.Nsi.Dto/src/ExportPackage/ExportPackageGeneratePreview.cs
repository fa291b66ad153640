using System.Collections.Generic;

namespace Sytadex.Nsi.Dto.ExportPackage;

/// <summary>
/// Представляет превью пакета экспорт
/// </summary>
public class ExportPackageGeneratePreview
{
    /// <summary>
    /// Возвращает или задает список справочников для пакета экспорт
    /// </summary>
    public List<ExportPackageGeneratePreviewRefbook> Refbooks { get; set; }
}

/// <summary>
/// Возвращает превью справочника для пакета экспорт
/// </summary>
public class ExportPackageGeneratePreviewRefbook
{
    /// <summary>
    /// Возвращает или задает код справочника
    /// </summary>
    public string RefbookCode { get; set; }
    /// <summary>
    /// Возвращает или задает имя справочника
    /// </summary>
    public string RefbookName { get; set; }
    /// <summary>
    /// Возвращает или задает количество строк для добавления
    /// </summary>
    public int InsertCount { get; set; }
    /// <summary>
    /// Возвращает или задает количество строк для обновления
    /// </summary>
    public int UpdateCount { get; set; }
    /// <summary>
    /// Возвращает или задает количество строк для удаления
    /// </summary>
    public int DeleteCount { get; set; }
}
