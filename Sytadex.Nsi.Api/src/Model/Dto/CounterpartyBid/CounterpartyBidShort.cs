using Sytadex.Nsi.Api.Model.Dto.Counterparty;

namespace Sytadex.Nsi.Api.Model.Dto.CounterpartyBid;

/// <summary>
/// Строка журнала заявок на внесение контрагентов.
/// </summary>
public class CounterpartyBidShort
{
    /// <summary>
    /// Поле идентификатора
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Наименование
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// Заявка
    /// </summary>
    public Bid.Bid Bid { get; set; } = null!;

    /// <summary>
    /// Внесенный контрагент
    /// </summary>
    public CounterpartyShort? Counterparty { get; set; }
}
