namespace Sytadex.Nsi.Api.Model.Dto.Counterparty;

/// <summary>
/// Список записей справочника контрагентов (короткая модель).
/// </summary>
public class BaseListCounterpartyShort
{
    /// <summary>
    /// Записи
    /// </summary>
    public required IEnumerable<CounterpartyShort>? Items { get; set; }
}
