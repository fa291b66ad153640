namespace Sytadex.Nsi.Domain.Entities;

/// <summary>
/// Протокол.
/// </summary>
public class ProtocolEntity
{
    /// <summary>
    /// Идентификатор.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Глобальный идентификатор.
    /// </summary>
    public Guid Guid { get; set; }

    /// <summary>
    /// Наименование.
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// Дата последнего изменения.
    /// </summary>
    public DateTimeOffset LastChangeDate { get; set; }

    /// <summary>
    /// Данные протокола (JSON).
    /// </summary>
    public string? Data { get; set; }
}
