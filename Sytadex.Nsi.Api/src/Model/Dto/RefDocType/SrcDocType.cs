/*
 * Source document type with validity dates, a name, and domain, data-table and data-table-column
 * codes. Every string field defaults to empty, so a new instance holds no null strings.
 */
namespace Sytadex.Nsi.Api.Model.Dto.RefDocType;

public class SrcDocType {
	/// <summary>
	/// Поле идентификатора
	/// </summary>
	public int Id { get; set; }

	public Guid Guid { get; set; }
	
	public DateOnly Begin { get; set; }

	public DateOnly End { get; set; }

	public string Name { get; set; } = string.Empty;

	public string DomainCode { get; set; } = string.Empty;

	public string DataTableColumnCode { get; set; } = string.Empty;

	public string DataTableCode { get; set; } = string.Empty;
}
