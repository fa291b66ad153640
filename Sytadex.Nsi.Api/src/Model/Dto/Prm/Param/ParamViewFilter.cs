/*
 * Extends the journal filter with optional parameter-group and vital-parameter ids.
 */
using Sytadex.Nsi.Dto;

namespace Sytadex.Nsi.Api.Model.Dto.Prm.Param;

public class ParamViewFilter : TermBaseJournalFilter{
	public int? ParamGroupId { get; set; }
	public int? VitalParamId { get; set; }
}
