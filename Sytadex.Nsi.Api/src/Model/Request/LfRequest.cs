/*
 * Refbook request for Lf entries that adds an optional full-name criterion.
 */
using Sytadex.Nsi.Dto.MisRefbook;

namespace Sytadex.Nsi.Api.Model.Request;

public class LfRequest : MisRefbookRequest {
    public string? FullName { get; set; }
}
