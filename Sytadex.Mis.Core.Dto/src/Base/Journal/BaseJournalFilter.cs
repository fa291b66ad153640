using System.ComponentModel.DataAnnotations;

namespace Sytadex.Mis.Core.Dto.Base.Journal;

/// <summary>
/// Базовый фильтр для журнала.
/// </summary>
public class BaseJournalFilter
{
    /// <summary>
    /// Размер страницы.
    /// </summary>
    [Range(1, int.MaxValue)]
    public int PageSize { get; set; }

    /// <summary>
    /// Номер страницы.
    /// </summary>
    [Range(1, int.MaxValue)]
    public int PageNumber { get; set; }

    /// <summary>
    /// Сортировка в виде имени свойства отображения и направления: "...Name Asc/desc".
    /// </summary>
    public string[] Sort { get; set; } = Array.Empty<string>();
}
