using Sytadex.Mis.Core.Dto.Enums.Tools;

namespace Sytadex.Mis.Core.Dto.Extensions;

/// <summary>
/// Содержит дополнительные методы для работы с SortOrder.
/// </summary>
public static class SortOrderExtensions
{
    /// <summary>
    /// Инвертирует значение направления сортровки (возрастание / убывание).
    /// </summary>
    /// <param name="sortOrder">Метод сортровки.</param>
    /// <returns>Инвертированное значение направления сортровки (возрастание / убывание).</returns>
    public static SortOrder Invert(this SortOrder sortOrder) =>
        sortOrder == SortOrder.Asc ? SortOrder.Desc : SortOrder.Asc;
}
