using Sytadex.Mis.Core.Dto.Interfaces;

namespace Sytadex.Mis.Core.Dto.Base;

/// <summary>
/// Базовая модель для модели, состоящей из двух свойств: Id (тип и значение) и Guid.
/// </summary>
/// <typeparam name="TIdentifier">Тип идентификатора.</typeparam>
public class BaseGuidModel<TIdentifier> : IIdentifier<TIdentifier>, IUniqueIdentifier
    where TIdentifier : struct
{
    /// <inheritdoc/>
    public TIdentifier Id { get; set; }

    /// <inheritdoc/>
    public Guid Guid { get; set; }
}
