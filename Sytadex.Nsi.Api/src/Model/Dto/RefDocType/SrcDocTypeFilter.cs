/*
 * Journal filter for source document types by table and column code, plus an optional array of
 * Guids to exclude.
 */
using Sytadex.Nsi.Dto;

namespace Sytadex.Nsi.Api.Model.Dto.RefDocType;

public class SrcDocTypeFilter : TermBaseJournalFilter {
    public string? DataTableCode { get; set; }

    public string? DataTableColumnCode { get; set; }
    
    public Guid[]? ExcludedGuids { get; set; }
}
