/*
 * Journal filter for Okato entries. It matches by code, level, and the subject, area, village and
 * settlement component codes, the same fields OkatoShort exposes.
 */
using Sytadex.Nsi.Dto;

namespace Sytadex.Nsi.Api.Model.Request;

public class OkatoRequest : TermBaseJournalFilter {
	public string? OkatoCode { get; set; }

	public int? Level { get; set; }

	public string? SubjectCode { get; set; }

	public string? AreaCode { get; set; }

	public string? VillageCode { get; set; }

	public string? SettlementCode { get; set; }
}
