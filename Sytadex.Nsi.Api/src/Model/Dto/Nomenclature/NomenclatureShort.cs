namespace Sytadex.Nsi.Api.Model.Dto.Nomenclature;

/// <summary>
/// Краткая модель позиции номенклатуры.
/// </summary>
public class NomenclatureShort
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
