/*
 * Journal filter for counterparty bids. It selects by author Guid, organization OGRN and name, a
 * create-date window and region code. It also takes two lists of state ids, one to include and one
 * to exclude.
 */
using Sytadex.Nsi.Dto;

namespace Sytadex.Nsi.Api.Model.Request;

public class CounterpartyBidRequest : TermBaseJournalFilter {
    public Guid? AuthorId { get; set; }

    public string? OrganizationOgrn { get; set; }

    public string? OrganizationName { get; set; }

    public DateOnly? BeginCreateDate { get; set; }

    public DateOnly? EndCreateDate { get; set; }

    public List<int>? StateId { get; set; }

    public List<int>? ExcludeStateId { get; set; }

    public string? RegionCode { get; set; }
}
