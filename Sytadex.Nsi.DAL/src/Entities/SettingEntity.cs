namespace Sytadex.Nsi.Domain.Entities;

/// <summary>
/// Настройка сервиса.
/// </summary>
public class SettingEntity
{
    /// <summary>
    /// Идентификатор.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Наименование (ключ) настройки.
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// Данные настройки (JSON).
    /// </summary>
    public string? Data { get; set; }
}
