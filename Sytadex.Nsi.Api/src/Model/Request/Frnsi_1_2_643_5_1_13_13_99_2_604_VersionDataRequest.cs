/*
 * Extends the refbook version-data request with an optional KtruCode string.
 */
using Sytadex.Nsi.Dto.Refbook;

namespace Sytadex.Nsi.Api.Model.Request;

public class Frnsi_1_2_643_5_1_13_13_99_2_604_VersionDataRequest : RefbookVersionDataRequest {
    public string? KtruCode { get; set; }
}
