namespace Sytadex.Mis.Core.Dto.Interfaces;

/// <summary>
/// Обеспечивает возможность указать уникальный идентификатор объекта.
/// </summary>
public interface IUniqueIdentifier
{
    /// <summary>
    /// Уникальный идентификатор.
    /// </summary>
    Guid Guid { get; set; }
}
