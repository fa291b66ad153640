/*
 * Wraps UnitShort records in one Items property, which must be set at construction but may be
 * null.
 */
namespace Sytadex.Nsi.Api.Model.Dto.Unit;

public class BaseListUnitShort {
	public required IEnumerable<UnitShort>? Items { get; set; }
}
