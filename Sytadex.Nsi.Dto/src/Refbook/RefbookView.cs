namespace Sytadex.Nsi.Dto.Refbook;

/// <summary>
/// Представление справочника в списке
/// </summary>
public class RefbookView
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
    /// Возвращает или задает наименование справочника
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Возвращает или задает последнюю версию справочника в виде "Major.Minor"
    /// </summary>
    public string LastVersion { get; set; }
}
