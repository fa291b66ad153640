namespace Sytadex.Nsi.Api.Model.Dto.Counterparty;

/// <summary>
/// Модель сохранения контрагента; при положительном CounterpartyBidId связанная заявка помечается обработанной.
/// </summary>
public class CounterpartySave
{
    /// <summary>
    /// Идентификатор заявки, по которой вносится контрагент
    /// </summary>
    public int? CounterpartyBidId { get; set; }

    /// <summary>
    /// Код
    /// </summary>
    public string? Code { get; set; }

    /// <summary>
    /// Наименование
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// ОГРН
    /// </summary>
    public string? Ogrn { get; set; }

    /// <summary>
    /// ИНН
    /// </summary>
    public string? Inn { get; set; }
}
