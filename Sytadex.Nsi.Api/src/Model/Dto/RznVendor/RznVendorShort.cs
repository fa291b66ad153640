/*
 * Short RznVendor entry with an id and nullable code, name, Inn and address.
 */
namespace Sytadex.Nsi.Api.Model.Dto.RznVendor;

public class RznVendorShort {
	public int Id { get; set; }
	public string? Code { get; set; }
	public string? Name { get; set; }
	public string? Inn { get; set; }
	public string? Address { get; set; }
}
