namespace Sytadex.Nsi.Domain.Entities;

/// <summary>
/// Сведения о справочнике ФРНСИ.
/// </summary>
public class FrnsiRefbookEntity
{
    /// <summary>
    /// Идентификатор.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Идентификатор справочника.
    /// </summary>
    public int RefbookId { get; set; }

    /// <summary>
    /// Справочник.
    /// </summary>
    public RefbookEntity Refbook { get; set; } = null!;

    /// <summary>
    /// Дополнительные OID справочника.
    /// </summary>
    public string? Codes { get; set; }
}
