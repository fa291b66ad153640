namespace Sytadex.Mis.Core.Dto.Interfaces;

/// <summary>
/// Базовый интерфейс даты.
/// </summary>
public interface IDateRange
{
    /// <summary>
    /// Дата начала.
    /// </summary>
    DateOnly Begin { get; set; }

    /// <summary>
    /// Дата окончания.
    /// </summary>
    DateOnly End { get; set; }
}
