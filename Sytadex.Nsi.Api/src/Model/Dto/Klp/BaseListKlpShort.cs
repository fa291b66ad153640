namespace Sytadex.Nsi.Api.Model.Dto.Klp;

/// <summary>
/// Список записей справочника КЛП (короткая модель).
/// </summary>
public class BaseListKlpShort
{
    /// <summary>
    /// Записи
    /// </summary>
    public required IEnumerable<KlpShort>? Items { get; set; }
}
