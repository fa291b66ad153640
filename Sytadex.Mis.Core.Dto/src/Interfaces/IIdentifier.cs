namespace Sytadex.Mis.Core.Dto.Interfaces;

/// <summary>
/// Обеспечивает возможность индетифицировать объект объекта.
/// </summary>
/// <typeparam name="TIdentifier">Тип идентификатора.</typeparam>
public interface IIdentifier<TIdentifier> where TIdentifier : struct
{
    /// <summary>
    /// Идентификатор.
    /// </summary>
    TIdentifier Id { get; set; }
}
