namespace Sytadex.Nsi.Dto.Sytadex;

/// <summary>
/// Группа пакетов экспорта
/// </summary>
public class SytadexRefbookExportPackageGroupView
{
    /// <summary>
    /// Возвращает или задает иден группы пакета экспорта
    /// </summary>
    public int Id { get; set; }
    /// <summary>
    /// Возвращает или задает наименование группы пакета экспорта
    /// </summary>
    public string Name { get; set; }
}
