namespace Sytadex.Nsi.Dto.ExportPackage;

/// <summary>
/// Представляет группу пакета экспорт
/// </summary>
public class ExportPackageGroupView
{
    /// <summary>
    /// Возвращает или задает идентификатор группы
    /// </summary>
    public int Id { get; set; }
    /// <summary>
    /// Возвращает или задает наименование группы
    /// </summary>
    public string Name { get; set; }
}
