namespace Sytadex.Nsi.Api.Model.Dto.Mnn;

/// <summary>
/// Список записей справочника МНН (короткая модель).
/// </summary>
public class BaseListMnnShort
{
    /// <summary>
    /// Записи
    /// </summary>
    public required IEnumerable<MnnShort>? Items { get; set; }
}
