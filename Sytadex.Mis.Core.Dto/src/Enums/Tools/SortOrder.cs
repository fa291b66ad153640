namespace Sytadex.Mis.Core.Dto.Enums.Tools;

/// <summary>
/// Определяет доступные направления сортировки.
/// </summary>
public enum SortOrder
{
    /// <summary>
    /// По возрастанию.
    /// </summary>
    Asc,

    /// <summary>
    /// По убыванию.
    /// </summary>
    Desc
}
