namespace Sytadex.Nsi.Api.Model.Dto.Firm;

/// <summary>
/// Фирма (производитель, фасовщик или владелец РУ) из номенклатуры.
/// </summary>
public class Firm
{
    /// <summary>
    /// Наименование
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// Наименование страны
    /// </summary>
    public string? CountryName { get; set; }
}
