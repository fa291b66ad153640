/*
 * Wraps RznVendorShort records in one Items property, which must be set at construction but may be
 * null.
 */
namespace Sytadex.Nsi.Api.Model.Dto.RznVendor;

public class BaseListRznVendorShort {
	public required IEnumerable<RznVendorShort>? Items { get; set; }
}
