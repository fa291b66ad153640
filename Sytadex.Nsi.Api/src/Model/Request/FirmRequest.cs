/*
 * Refbook request for firms that adds an optional country name criterion.
 */
using Sytadex.Nsi.Dto.MisRefbook;

namespace Sytadex.Nsi.Api.Model.Request;

public class FirmRequest : MisRefbookRequest {
    public string? CountryName { get; set; }
}
