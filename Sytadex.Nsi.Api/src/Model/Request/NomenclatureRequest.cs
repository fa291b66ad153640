/*
 * Refbook request for nomenclature entries. Its optional criteria follow the Nomenclature record:
 * Pku group, Ntfr, Mnn, Trn and Lf by id, name or code. It also covers dosage, the Gnvlp flag,
 * Klp, KTRU and nutrition codes, producer name and country, and an end-date-at-or-after bound.
 */
using Sytadex.Nsi.Dto.MisRefbook;

namespace Sytadex.Nsi.Api.Model.Request;

public class NomenclatureRequest : MisRefbookRequest {
	/// <summary>
	/// CodeEqual is a long, while Code on Nomenclature is a string.
	/// </summary>
	public long? CodeEqual { get; set; }
	public int? PkuGroupId { get; set; }
	public string? PkuGroupName { get; set; }
	public string? Smnn { get; set; }
	public int? NtfrId { get; set; }
	public string? NtfrName { get; set; }
	public string? NtfrCode { get; set; }
	public int? MnnId { get; set; }
	public string? MnnName { get; set; }
	public string? MnnCode { get; set; }
	public int? TrnId { get; set; }
	public string? TrnName { get; set; }
	public string? TrnCode { get; set; }
	public int? LfId { get; set; }
	public string? LfName { get; set; }
	public string? LfCode { get; set; }
	public int? LfCount { get; set; }
	/// <summary>
	/// MnnViaId, TrnViaId, MnnViaTrnId and NtfrViaTrnId are fields separate from the direct MnnId,
	/// TrnId and NtfrId.
	/// </summary>
	public int? MnnViaId { get; set; }
	public int? TrnViaId { get; set; }
	public int? MnnViaTrnId { get; set; }
	public int? NtfrViaTrnId { get; set; }
	public string? DlsCount { get; set; }
	public bool? IsGnvlp { get; set; }
	public string? KlpNsiCode { get; set; }
	public string? MedDeviceNsiKtruCode { get; set; }
	public string? NutritionNsiCode { get; set; }
	public string? ProducerName { get; set; }
	public string? ProducerCountryName { get; set; }
	public DateOnly? DateEndMoreOrEqual { get; set; }
}
