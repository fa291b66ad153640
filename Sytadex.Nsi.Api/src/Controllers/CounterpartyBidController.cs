/*
 * Serves the "counterpartyBid" routes: paged search, single read, create, update and delete of
 * counterparty bids. It also has POST actions that act on a bid by id: send to handling, reject,
 * handle for a region, and cancel handling. Every action only forwards its id, body and
 * cancellation token to CounterpartyBidService. The controller checks no bid state itself, so any
 * ordering of these steps is left to the service.
 */
using Sytadex.Nsi.Api.Model.Dto.CounterpartyBid;
using Sytadex.Nsi.Api.Model.Request;
using Sytadex.Nsi.Api.Service;
using Sytadex.Nsi.Dto;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Api.Controllers;
[ApiController]
[Route("counterpartyBid")]
public class CounterpartyBidController : ControllerBase
{
    private readonly CounterpartyBidService counterpartyBidService;

    public CounterpartyBidController(CounterpartyBidService counterpartyBidService)
    {
        this.counterpartyBidService = counterpartyBidService;
    }
    [HttpGet]
    [ApiExplorerSettings(GroupName = "public,service")]
    public async Task<PageList<CounterpartyBidShort>> GetCounterpartyBids([FromQuery] CounterpartyBidRequest counterpartyBidRequest, CancellationToken cancellationToken)
    {
        var response = await counterpartyBidService.GetCounterpartyBids(counterpartyBidRequest, cancellationToken);
        return response;

    }
    [HttpGet("{id}")]
    [ApiExplorerSettings(GroupName = "public,service")]
    public async Task<CounterpartyBid> GetById(int id, CancellationToken cancellationToken)
    {
        var response = await counterpartyBidService.GetById(id, cancellationToken);
        return response;

    }
    /// <summary>
    /// Create and Update answer with a SaveResponse from the service rather than the bid itself.
    /// The body is bound with FromBody and checked by ApiController's model validation before the
    /// service is called.
    /// </summary>
    [HttpPost]
    [ApiExplorerSettings(GroupName = "service")]
    public async Task<SaveResponse> Create([FromBody] CounterpartyBidSave counterpartyBidSave, CancellationToken cancellationToken)
    {
        var response = await counterpartyBidService.Create(counterpartyBidSave, cancellationToken);
        return response;
    }
    [HttpPut("{id}")]
    [ApiExplorerSettings(GroupName = "service")]
    public async Task<SaveResponse> Update(int id, [FromBody] CounterpartyBidSave counterpartyBidSave, CancellationToken cancellationToken)
    {
        var response = await counterpartyBidService.Update(id, counterpartyBidSave, cancellationToken);
        return response;
    }
    /// <summary>
    /// Actions returning a plain Task send a 200 response with an empty body once the service call
    /// completes. An exception thrown by the service goes to the framework's error handling
    /// instead.
    /// </summary>
    [HttpDelete("{id}")]
    [ApiExplorerSettings(GroupName = "service")]
    public async Task DeleteById(int id, CancellationToken cancellationToken)
    {
        await counterpartyBidService.DeleteById(id, cancellationToken);
    }

    [HttpPost("{id}/sendToHandle")]
    [ApiExplorerSettings(GroupName = "service")]
    public async Task SendToHandle(int id, CancellationToken cancellationToken)
    {
        await counterpartyBidService.SendToHandle(id, cancellationToken);
    }
    
    /// <summary>
    /// The reject details carry no source attribute, so ApiController reads this complex type from
    /// the request body, while id comes from the route.
    /// </summary>
    [HttpPost("{id}/reject")]
    [ApiExplorerSettings(GroupName = "service")]
    public async Task Reject(int id, CounterpartyBidReject counterpartyBidReject, CancellationToken cancellationToken)
    {
        await counterpartyBidService.Reject(id, counterpartyBidReject, cancellationToken);
    }
    
    [HttpPost("{id}/handleRegionCounterparty")]
    [ApiExplorerSettings(GroupName = "service")]
    public async Task HandleRegionNomenclature(int id, [FromBody]  CounterpartyBidHandleRegionCounterparty counterpartyBidHandleRegionCounterparty,  CancellationToken cancellationToken)
    {
        await counterpartyBidService.HandleRegionCounterparty(id, counterpartyBidHandleRegionCounterparty, cancellationToken);
    }
    
    [HttpPost("{id}/cancelHandle")]
    [ApiExplorerSettings(GroupName = "service")]
    public async Task CancelHandle(int id, CancellationToken cancellationToken)
    {
        await counterpartyBidService.CancelHandle(id, cancellationToken);
    }

}
