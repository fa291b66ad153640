using Sytadex.Mis.Core.Dto.Interfaces;

namespace Sytadex.Mis.Core.Dto.Base;

/// <summary>
/// Базовая модель для модели, состоящей из трёх свойств: Id (тип и значение), Guid и Name.
/// </summary>
/// <typeparam name="TIdentifier">Тип идентификатора.</typeparam>
public class BaseGuidNameModel<TIdentifier> : BaseGuidModel<TIdentifier>, IName
    where TIdentifier : struct
{
    /// <inheritdoc/>
    public string Name { get; set; } = string.Empty;
}
