/*
 * Wraps NtfrShort records in one Items property, which must be set at construction but may be
 * null.
 */
namespace Sytadex.Nsi.Api.Model.Dto.Ntfr;

public class BaseListNtfrShort {
	public required IEnumerable<NtfrShort>? Items { get; set; }
}
