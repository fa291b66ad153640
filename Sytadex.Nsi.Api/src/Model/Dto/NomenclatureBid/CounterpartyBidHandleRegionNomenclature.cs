namespace Sytadex.Nsi.Api.Model.Dto.NomenclatureBid;

/// <summary>
/// Обработка заявки на внесение позиции номенклатуры привязкой к существующей позиции.
/// </summary>
public class CounterpartyBidHandleRegionNomenclature
{
    /// <summary>
    /// Идентификатор позиции номенклатуры
    /// </summary>
    public int? NomenclatureId { get; set; }
}
