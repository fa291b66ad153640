/*
 * Carries the same bid criteria as CounterpartyBidRequest: author, organization, create-date
 * window, include and exclude state lists, and region. It derives from MisRefbookRequest rather
 * than the journal filter.
 */
using Sytadex.Nsi.Dto.MisRefbook;

namespace Sytadex.Nsi.Api.Model.Request;

public class NomenclatureBidRequest : MisRefbookRequest {
    public Guid? AuthorId { get; set; }

    public string? OrganizationOgrn { get; set; }

    public string? OrganizationName { get; set; }

    public DateOnly? BeginCreateDate { get; set; }

    public DateOnly? EndCreateDate { get; set; }

    public List<int>? StateId { get; set; }

    public List<int>? ExcludeStateId { get; set; }

    public string? RegionCode { get; set; }
}
