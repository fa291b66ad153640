/*
 * Flat row for a paged Ntfr list. Unlike the full Ntfr record, it gives the parent as a nullable
 * id, a code and a Guid rather than a nested object.
 */
namespace Sytadex.Nsi.Api.Model.Dto.Ntfr;

public class PageListNtfrItem {
	public int Id { get; set; }

	public Guid Guid { get; set; }

	public DateOnly Begin { get; set; }

	public DateOnly End { get; set; }

	public string? Code { get; set; }

	public string? Name { get; set; }

	public string? ParentCode { get; set; }

	public int? NtfrParentId { get; set; }

	public Guid? NtfrParentGuid { get; set; }
}
