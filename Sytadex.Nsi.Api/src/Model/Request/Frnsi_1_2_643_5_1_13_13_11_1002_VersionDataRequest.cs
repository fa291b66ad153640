/*
 * Extends the refbook version-data request with an optional integer Id.
 */
using Sytadex.Nsi.Dto.Refbook;

namespace Sytadex.Nsi.Api.Model.Request;

public class Frnsi_1_2_643_5_1_13_13_11_1002_VersionDataRequest : RefbookVersionDataRequest {
    public int? Id { get; set; }
}
