/*
 * Refbook request for counterparties that adds OGRN, INN and an end-date-at-or-after criterion.
 */
using Sytadex.Nsi.Dto.MisRefbook;

namespace Sytadex.Nsi.Api.Model.Request;

public class CounterpartyRequest : MisRefbookRequest {
    public string? Ogrn { get; set; }
    public string? Inn { get; set; }
    public DateOnly? DateEndMoreOrEqual { get; set; }
}
