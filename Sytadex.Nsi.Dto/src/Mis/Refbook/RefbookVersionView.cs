using System;

namespace Sytadex.Nsi.Dto.Mis.Refbook;

/// <summary>
/// Представление версии справочника в списке
/// </summary>
public class RefbookVersionView
{
    /// <summary>
    /// Возвращает или задает идентификатор версии
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Возвращает или задает номер версии в виде "Major.Minor"
    /// </summary>
    public string Version { get; set; }

    /// <summary>
    /// Возвращает или задает дату создания версии
    /// </summary>
    public DateTime CreateDate { get; set; }

    /// <summary>
    /// Возвращает или задает дату публикации версии
    /// </summary>
    public DateTime? PublishDate { get; set; }
}
