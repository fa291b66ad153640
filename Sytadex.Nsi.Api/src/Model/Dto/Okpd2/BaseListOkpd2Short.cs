/*
 * Wraps Okpd2Short records in one Items property, which must be set at construction but may be
 * null.
 */
namespace Sytadex.Nsi.Api.Model.Dto.Okpd2;

public class BaseListOkpd2Short {
	public required IEnumerable<Okpd2Short>? Items { get; set; }
}
