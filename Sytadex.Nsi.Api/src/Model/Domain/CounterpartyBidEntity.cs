namespace Sytadex.Nsi.Api.Model.Domain;

/// <summary>
/// Представляет заявку на внесение контрагента в справочник.
/// </summary>
public class CounterpartyBidEntity
{
    /// <summary>
    /// Возвращает или задает уникальный идентификатор объекта.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор заявки.
    /// </summary>
    public int BidId { get; set; }

    /// <summary>
    /// Возвращает или задает заявку.
    /// </summary>
    public BidEntity Bid { get; set; } = null!;

    /// <summary>
    /// Возвращает или задает идентификатор контрагента.
    /// </summary>
    public int? CounterpartyId { get; set; }

    /// <summary>
    /// Возвращает или задает контрагента.
    /// </summary>
    public CounterpartyEntity? Counterparty { get; set; }

    /// <summary>
    /// Возвращает или задает наименование объекта.
    /// </summary>
    public string? Name { get; set; }
}
