/*
 * Serves the "bid" HTTP routes: paged reading, creation and editing of bid comments, plus lists of
 * region codes and organization names. Each action passes its bound route, query or body values
 * and the request's cancellation token to the injected BidService. It returns that service's
 * result unchanged, so any validation, paging and persistence happen in the service, not here.
 */
using Sytadex.Nsi.Api.Model.Dto.BidComment;
using Sytadex.Nsi.Api.Service;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.MisRefbook;
using Microsoft.AspNetCore.Mvc;
using Sytadex.Mis.Core.Dto.Base.Journal;

namespace Sytadex.Nsi.Api.Controllers;

/// <summary>
/// ApiController rejects invalid models with a 400 response before the action runs. It also reads
/// complex parameters that have no source attribute, such as BidCommentSave, from the request body.
/// </summary>
[ApiController]
[Route("bid")]
public class BidController : ControllerBase
{
    private readonly BidService bidService;

    public BidController(BidService bidService)
    {
        this.bidService = bidService;
    }

    /// <summary>
    /// ApiExplorerSettings group names sort endpoints into API description documents. Reading
    /// endpoints carry "public,service", while writing ones carry only "service".
    /// </summary>
    [HttpGet("{bidId}/comments")]
    [ApiExplorerSettings(GroupName = "public,service")]
    public async Task<PageList<BidComment>> GetComments(int bidId, [FromQuery] BaseJournalFilter baseJournalFilter, CancellationToken cancellationToken)
    {
        var response = await bidService.GetComments(bidId, baseJournalFilter, cancellationToken);
        return response;
    }

    [HttpPost("{bidId}/comments")]
    [ApiExplorerSettings(GroupName = "service")]
    public async Task<BidComment> CreateComment(
        BidCommentSave bidComment,
        CancellationToken cancellationToken)
    {
        var response = await bidService.CreateComment(bidComment, cancellationToken);
        return response;
    }
    
    [HttpPut("{bidId}/comments/{commentId}")]
    [ApiExplorerSettings(GroupName = "service")]
    public async Task<BidComment> UpdateComment(
        int bidId,
        int commentId,
        BidCommentSave bidComment,
        CancellationToken cancellationToken)
    {
        var response = await bidService.UpdateComment(commentId, bidComment, cancellationToken);
        return response;
    }

    [HttpGet("regionCodes")]
    [ApiExplorerSettings(GroupName = "public,service")]
    public async Task<IEnumerable<string>> GetRegionCodes(CancellationToken cancellationToken)
    {
        var response = await bidService.GetRegionCodes(cancellationToken);
        return response;
    }

    /// <summary>
    /// Список организаций заявок
    /// </summary>
    [HttpGet("organizations")]
    [ApiExplorerSettings(GroupName = "public,service")]
    public async Task<PageList<string>> GetOrganizations(
        [FromQuery] MisRefbookRequest request,
        CancellationToken cancellationToken)
    {
        var response = await bidService.GetOrganizations(request, cancellationToken);
        return response;
    }
}
