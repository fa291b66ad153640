namespace Sytadex.Nsi.Api.Model.Dto.Klp;

/// <summary>
/// Краткая модель записи КЛП.
/// </summary>
public class KlpShort
{
    /// <summary>
    /// Поле идентификатора
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Код
    /// </summary>
    public string? Code { get; set; }

    /// <summary>
    /// Наименование
    /// </summary>
    public string? Name { get; set; }
}
