/*
 * Authenticated reference-book endpoints under refbook: a paged view filtered by query parameters,
 * deletion by code, and queuing of a release. Each one delegates to RefbookService and adds no
 * logic of its own.
 */
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.Mis.Refbook;
using Sytadex.Nsi.Dto.Refbook;
using Sytadex.Nsi.Application.Service.Refbook;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers.Refbook;

/// <summary>
///     Контроллер справочника
/// </summary>
[ApiController]
[Route("refbook")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class RefbookController : ControllerBase
{
    private readonly RefbookService _refbookService;

    public RefbookController(RefbookService refbookService)
    {
        _refbookService = refbookService;
    }

    [HttpGet("view")]
    public async Task<ActionResult<PageList<RefbookView>>> ListView(
        [FromQuery] RefbookRequest refbookRequest,
        CancellationToken cancellationToken)
    {
        var refbooks = await _refbookService.ListViewAsync(refbookRequest, cancellationToken);
        return Ok(refbooks);
    }

    [HttpDelete("{refbookCode}")]
    public async Task<ActionResult<RefbookVersion>> DeleteByCode(string refbookCode,
        CancellationToken cancellationToken)
    {
        // The refbook code comes from the route, and the action responds 200 with no body once the
        // service has finished.
        await _refbookService.DeleteByCodeAsync(refbookCode, cancellationToken);
        return Ok();
    }

    [HttpPost("{refbookCode}/queueRelease")]
    public async Task<ActionResult<Guid>> QueueRelease(
        string refbookCode, 
        QueueRefbookReleaseRequest refbookReleaseRequest,
        CancellationToken cancellationToken)
    {
        // ApiController inference binds the release request from the body; the service result,
        // declared as a Guid, is returned as 200 OK.
        var releaseWorkItem = await _refbookService.QueueReleaseAsync(refbookCode, refbookReleaseRequest, cancellationToken);
        return Ok(releaseWorkItem);
    }
}
