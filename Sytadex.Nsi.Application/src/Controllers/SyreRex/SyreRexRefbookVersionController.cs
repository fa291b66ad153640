/*
 * Queues the download of a SyreRex reference-book version. The POST combines the refbook code from
 * the route with options from the JSON body and returns the service result, declared as a Guid, as
 * 200 OK.
 */
using Sytadex.Nsi.Application.Service.SyreRex;
using Sytadex.Nsi.Dto.SyreRex;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers.SyreRex;

/// <summary>
///     Загрузка версии справочника из SyreRex
/// </summary>
[ApiController]
[Route("syreRexRefbook/{refbookCode}/version")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class SyreRexRefbookVersionController : ControllerBase
{
    private readonly SyreRexRefbookVersionService _syreRexRefbookVersionService;

    public SyreRexRefbookVersionController(SyreRexRefbookVersionService syreRexRefbookVersionService)
    {
        _syreRexRefbookVersionService = syreRexRefbookVersionService;
    }

    [HttpPost("queueDownload")]
    public async Task<ActionResult<Guid>> QueueDownload(string refbookCode,
        [FromBody] QueueSyreRexVersionDownloadRequest queueSyreRexVersionDownloadRequest,
        CancellationToken cancellationToken)
    {
        // Both inputs go to the service together with the cancellation token, and the controller
        // neither validates nor reshapes them.
        var queueWorkItem = await _syreRexRefbookVersionService.QueueDownloadRefbookVersionAsync(refbookCode, queueSyreRexVersionDownloadRequest, cancellationToken);
        return Ok(queueWorkItem);
    }
}
