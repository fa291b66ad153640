using Sytadex.Nsi.Api.Model.Dto.Counterparty;

namespace Sytadex.Nsi.Api.Model.Dto.CounterpartyBid;

/// <summary>
/// Заявка на внесение контрагента в справочник.
/// </summary>
public class CounterpartyBid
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
    /// Идентификатор заявки
    /// </summary>
    public int BidId { get; set; }

    /// <summary>
    /// Заявка
    /// </summary>
    public Bid.Bid Bid { get; set; } = null!;

    /// <summary>
    /// Идентификатор внесенного контрагента
    /// </summary>
    public int? CounterpartyId { get; set; }

    /// <summary>
    /// Внесенный контрагент
    /// </summary>
    public CounterpartyShort? Counterparty { get; set; }
}
