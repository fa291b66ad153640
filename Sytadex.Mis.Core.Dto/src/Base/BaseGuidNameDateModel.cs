using Sytadex.Mis.Core.Dto.Interfaces;
using Sytadex.Mis.Core.Dto.Tools;

namespace Sytadex.Mis.Core.Dto.Base;

/// <summary>
/// Базовая модель для модели, состоящей из трёх свойств: Id (тип и значение), Guid, Name и атрибутов даты Begin и End.
/// </summary>
/// <typeparam name="TIdentifier">Тип идентификатора.</typeparam>
public class BaseGuidNameDateModel<TIdentifier> : BaseGuidNameModel<TIdentifier>, IDateRange
    where TIdentifier : struct
{
    /// <inheritdoc/>
    public DateOnly Begin { get; set; } = DefaultDates.MinDate;

    /// <inheritdoc/>
    public DateOnly End { get; set; } = DefaultDates.MaxDate;
}
