/*
 * Refbook request for Klp entries. Mnn, Trn and Lf can each be matched by name or by id. Further
 * criteria are LfCount, producer name and country, dosage name, two pack names and an
 * end-date-at-or-after bound.
 */
using Sytadex.Nsi.Dto.MisRefbook;

namespace Sytadex.Nsi.Api.Model.Request;

public class KlpRequest : MisRefbookRequest {
    public string? MnnName { get; set; }
    public int? MnnId { get; set; }

    public string? TrnName { get; set; }
    public int? TrnId { get; set; }

    public string? LfName { get; set; }
    public int? LfId { get; set; }

    public int? LfCount { get; set; }

    public string? ProducerName { get; set; }

    public string? ProducerCountryName { get; set; }

    public string? DosageName { get; set; }

    public string? Pack1Name { get; set; }

    public string? Pack2Name { get; set; }

    public DateOnly? DateEndMoreOrEqual { get; set; }
}
