/*
 * Extends the refbook version-data request with an optional integer Id and a name.
 */
using Sytadex.Nsi.Dto.Refbook;

namespace Sytadex.Nsi.Api.Model.Request;

public class Frnsi_1_2_643_5_1_13_13_99_2_602_VersionDataRequest : RefbookVersionDataRequest {
    public int? Id { get; set; }

    public string? Name { get; set; }
}
