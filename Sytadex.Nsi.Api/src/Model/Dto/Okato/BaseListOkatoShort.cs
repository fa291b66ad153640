/*
 * Wraps OkatoShort records in one Items property, which must be set at construction but may be
 * null.
 */
namespace Sytadex.Nsi.Api.Model.Dto.Okato;

public class BaseListOkatoShort {
	public required IEnumerable<OkatoShort>? Items { get; set; }
}
