namespace Sytadex.Nsi.Api.Model.Dto.CounterpartyBid;

/// <summary>
/// Обработка заявки привязкой к записи справочника контрагентов.
/// </summary>
public class CounterpartyBidHandleRegionCounterparty
{
    /// <summary>
    /// Идентификатор контрагента
    /// </summary>
    public int? CounterpartyId { get; set; }
}
