namespace Sytadex.Nsi.Api.Model.Dto.Ath;

/// <summary>
/// Краткая модель записи справочника АТХ.
/// </summary>
public class AthShort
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
