namespace Sytadex.Nsi.Dto.ImportPackage;

/// <summary>
/// Представляет группу загрузки пакетов
/// </summary>
public class ImportPackageGroupView
{
    /// <summary>
    /// Возвращает или задает идентификатор группы загрузки пакетов
    /// </summary>
    public int Id { get; set; }
    /// <summary>
    /// Возвращает или задает наименование группы загрузки пакетов
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// Возвращает или задает наименование источника данных
    /// </summary>
    public string DataSourceName { get; set; }
}
