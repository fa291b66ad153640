namespace Sytadex.Nsi.Dto.Mis.Refbook;

/// <summary>
/// Краткое представление версии справочника
/// </summary>
public class RefbookVersionShort
{
    /// <summary>
    /// Возвращает или задает идентификатор версии
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Возвращает или задает номер версии в виде "Major.Minor"
    /// </summary>
    public string Version { get; set; }
}
