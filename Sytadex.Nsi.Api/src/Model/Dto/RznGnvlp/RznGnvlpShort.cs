/*
 * Short RznGnvlp entry: an id plus code, pack code, TrnName, MnnName and dosage, all nullable
 * strings.
 */
namespace Sytadex.Nsi.Api.Model.Dto.RznGnvlp;

public class RznGnvlpShort {
	public int Id { get; set; }
	public string? Code { get; set; }
	public string? PackCode { get; set; }
	public string? TrnName { get; set; }
	public string? MnnName { get; set; }
	public string? Dosage { get; set; }
}
