namespace Sytadex.Mis.Core.Dto.Interfaces;

/// <summary>
/// Обеспечивает возможность указать наименование объекта.
/// </summary>
public interface IName
{
    /// <summary>
    /// Наименование.
    /// </summary>
    string Name { get; set; }
}
