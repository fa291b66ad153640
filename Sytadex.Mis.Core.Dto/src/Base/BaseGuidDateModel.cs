using Sytadex.Mis.Core.Dto.Interfaces;
using Sytadex.Mis.Core.Dto.Tools;

namespace Sytadex.Mis.Core.Dto.Base;

/// <summary>
/// Базовая модель для модели, состоящей из двух свойств: Id (тип и значение), Guid и атрибутов даты Begin и End.
/// </summary>
/// <typeparam name="TIdentifier">Тип идентификатора.</typeparam>
public class BaseGuidDateModel<TIdentifier> : BaseGuidModel<TIdentifier>, IDateRange
    where TIdentifier : struct
{
    /// <summary>
    /// Создаёт новый объект класса.
    /// </summary>
    public BaseGuidDateModel() : base() { }

    /// <inheritdoc/>
    public DateOnly Begin { get; set; } = DefaultDates.MinDate;

    /// <inheritdoc/>
    public DateOnly End { get; set; } = DefaultDates.MaxDate;
}
