using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Sytadex.Mis.Core.Dto.Tools;

/// <summary>
///  Содержит дефолтные значения для дат.
/// </summary>
public static class DefaultDates
{
    /// <summary>
    /// Минимальная дата.
    /// </summary>
    public static DateOnly MinDate => new(1900, 1, 1);

    /// <summary>
    ///  Максимальная дата.
    /// </summary>
    public static DateOnly MaxDate => new(2222, 1, 1);

    /// <summary>
    /// Минимальная дата в одном из SQL форматов.
    /// </summary>
    public static string MinDateSql => MinDate.ToString("yyyy-MM-dd", Culture);

    /// <summary>
    /// Максимальная дата в одном из SQL форматов.
    /// </summary>
    public static string MaxDateSql => MaxDate.ToString("yyyy-MM-dd", Culture);

    /// <summary>
    /// Текущая культура.
    /// </summary>
    public static CultureInfo Culture => new("ru-ru");

    /// <summary>
    /// Определяет, является ли дата в пределах действующих (минимальной и максимальной).
    /// </summary>
    /// <param name="date">Дата для проверки.</param>
    /// <returns>Истина если дата в пределах действующих дат.</returns>
    public static bool IsCorrect([NotNullWhen(true)] this DateTime? date)
    {
        // A null date yields false, which is what lets NotNullWhen(true) tell callers the value is
        // present after a true result; the short-circuit keeps Value from being read on null. Both
        // bounds are inclusive and compared at midnight, so 1900-01-01 00:00 and 2222-01-01 00:00
        // pass, while any earlier moment, or any moment after 2222-01-01 00:00, fails.
        return date.HasValue && date.Value.IsCorrect();
    }

    /// <summary>
    /// Определяет, является ли дата в пределах действующих (минимальной и максимальной).
    /// </summary>
    /// <param name="dateTime">Дата для проверки.</param>
    /// <returns>Истина если дата в пределах действующих дат.</returns>
    public static bool IsCorrect(this DateTime dateTime) =>
        dateTime >= MinDate.ToDateTime(TimeOnly.MinValue) && dateTime <= MaxDate.ToDateTime(TimeOnly.MinValue);

    /// <summary>
    /// Определяет, является ли дата попадающей в переданные даты.
    /// </summary>
    /// <param name="begin">Дата для проверки.</param>
    /// <param name="end">Дата для проверки.</param>
    /// <returns>Истина если дата попадает в интервал дат начала и конца</returns>
    public static bool IsActive(DateOnly begin, DateOnly end) =>
           begin <= DateOnly.FromDateTime(DateTime.Today) && end >= DateOnly.FromDateTime(DateTime.Today);
}
