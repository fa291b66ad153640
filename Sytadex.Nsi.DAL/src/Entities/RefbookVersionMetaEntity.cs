namespace Sytadex.Nsi.Domain.Entities;

/// <summary>
/// Метаданные версии справочника.
/// </summary>
public class RefbookVersionMetaEntity
{
    /// <summary>
    /// Идентификатор.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Идентификатор версии справочника.
    /// </summary>
    public int RefbookVersionId { get; set; }

    /// <summary>
    /// Версия справочника.
    /// </summary>
    public RefbookVersionEntity RefbookVersion { get; set; } = null!;

    /// <summary>
    /// Вид метаданных.
    /// </summary>
    public string? Type { get; set; }

    /// <summary>
    /// Значение (текст в UTF-8).
    /// </summary>
    public byte[]? Value { get; set; }
}
