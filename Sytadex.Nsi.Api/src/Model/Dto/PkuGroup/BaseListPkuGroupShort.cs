/*
 * Wraps PkuGroupShort records in one Items property, which must be set at construction but may be
 * null.
 */
namespace Sytadex.Nsi.Api.Model.Dto.PkuGroup;

public class BaseListPkuGroupShort {
	public required IEnumerable<PkuGroupShort>? Items { get; set; }
}
