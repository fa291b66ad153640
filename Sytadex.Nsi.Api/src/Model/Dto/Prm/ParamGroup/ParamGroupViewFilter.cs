/*
 * Extends the journal filter with one optional parameter id for parameter-group lookups.
 */
using Sytadex.Nsi.Dto;

namespace Sytadex.Nsi.Api.Model.Dto.Prm.ParamGroup;

public class ParamGroupViewFilter : TermBaseJournalFilter{
    /// <summary>
    /// Поле-идентификатор признака
    /// </summary>
    public int? ParamId { get; set; }
}
