/*
 * Exposes one paged GET under "bidState" that binds a TermBaseJournalFilter from the query string
 * and returns the page of short bid states produced by BidStateService. The request's cancellation
 * token is passed through so the service can stop work when the client disconnects.
 */
using Sytadex.Nsi.Api.Model.Dto.BidState;
using Sytadex.Nsi.Api.Service;
using Sytadex.Nsi.Dto;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Api.Controllers;

[ApiController]
[Route("bidState")]
public class BidStateController : ControllerBase
{
    private readonly BidStateService bidStateService;

    public BidStateController(BidStateService bidStateService)
    {
        this.bidStateService = bidStateService;
    }

    [HttpGet]
    [ApiExplorerSettings(GroupName = "public,service")]
    public async Task<PageList<BidStateShort>> GetBidStates([FromQuery] TermBaseJournalFilter request, CancellationToken cancellationToken)
    {
        var response = await bidStateService.GetBidStates(request, cancellationToken);
        return response;
    }
}
