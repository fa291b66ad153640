/*
 * Refbook request for units that adds an optional UnitTypeEnum criterion.
 */
using Sytadex.Nsi.Dto.MisRefbook;

namespace Sytadex.Nsi.Api.Model.Request;

public class UnitRequest : MisRefbookRequest {
    public UnitTypeEnum? UnitType { get; set; }
}
