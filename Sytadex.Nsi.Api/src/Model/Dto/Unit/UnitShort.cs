/*
 * Short unit reference. Name, Code and FullName must each be set at construction, though any of
 * them may be null.
 */
namespace Sytadex.Nsi.Api.Model.Dto.Unit;

public class UnitShort {
	public int Id { get; set; }
	public Guid Guid { get; set; }
	public required string? Name { get; set; }
	public required string? Code { get; set; }
	public required string? FullName { get; set; }
}
