namespace Sytadex.Nsi.Api.Model.Dto.Mnn;

/// <summary>
/// Краткая модель записи справочника МНН.
/// </summary>
public class MnnShort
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
