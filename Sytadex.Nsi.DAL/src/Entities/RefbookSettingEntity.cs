namespace Sytadex.Nsi.Domain.Entities;

/// <summary>
/// Настройки справочника.
/// </summary>
public class RefbookSettingEntity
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
    /// Данные настроек (JSON).
    /// </summary>
    public string? Data { get; set; }
}
