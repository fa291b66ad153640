/*
 * Wraps RznGnvlpShort records in one Items property, which must be set at construction but may be
 * null.
 */
namespace Sytadex.Nsi.Api.Model.Dto.RznGnvlp;

public class BaseListRznGnvlpShort {
	public required IEnumerable<RznGnvlpShort>? Items { get; set; }
}
