using System.ComponentModel.DataAnnotations;

namespace Sytadex.Mis.Core.Dto.Attributes;

/// <summary>
/// Атрибут проверки параметра на нулевое значение.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public class NotZeroAttribute : ValidationAttribute
{
    /// <summary>
    /// Проверяет параметр на нулевое значение.
    /// </summary>
    /// <param name="value">Проверяемый объект.</param>
    /// <returns>Истина если параметр не равен нулевому значению по умолчанию.</returns>
    public override bool IsValid(object? value) =>
        value switch
        {
            null => false,
            string str => !string.IsNullOrWhiteSpace(str),
            Guid guid => guid != Guid.Empty,
            IComparable comparableValue =>
                comparableValue.CompareTo(Activator.CreateInstance(value.GetType())) > 0,
            _ => true
        };

    /// <summary>
    /// Формирует сообщение об ошибке.
    /// </summary>
    /// <param name="name">Имя обрабатываемого поля объекта.</param>
    /// <returns>Сообщение об ошибке.</returns>
    public override string FormatErrorMessage(string name) =>
        $@"Параметр '{name}' не должен быть эквивалентен пустому значению.";
}
