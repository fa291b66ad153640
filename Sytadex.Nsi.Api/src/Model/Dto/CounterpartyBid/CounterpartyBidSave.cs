using Sytadex.Nsi.Api.Model.Dto.Bid;

namespace Sytadex.Nsi.Api.Model.Dto.CounterpartyBid;

/// <summary>
/// Модель сохранения заявки на внесение контрагента.
/// </summary>
public class CounterpartyBidSave
{
    /// <summary>
    /// Наименование
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// Заявка
    /// </summary>
    public BidSave Bid { get; set; } = null!;
}
