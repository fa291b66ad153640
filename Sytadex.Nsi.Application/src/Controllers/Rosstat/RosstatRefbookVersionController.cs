/*
 * Queues the download of a reference-book version. The POST takes only the refbook code from the
 * route and returns the service's result, declared as a Guid, as 200 OK.
 */
using Sytadex.Nsi.Application.Service.Rosstat;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers.Rosstat;

/// <summary>
///     Загрузка версии справочника из Росстата
/// </summary>
[ApiController]
[Route("rosstatRefbook/{refbookCode}/version")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class RosstatRefbookVersionController : ControllerBase
{
    private readonly RosstatRefbookVersionService _rosstatRefbookVersionService;

    public RosstatRefbookVersionController(RosstatRefbookVersionService rosstatRefbookVersionService)
    {
        _rosstatRefbookVersionService = rosstatRefbookVersionService;
    }

    [HttpPost("queueDownload")]
    public async Task<ActionResult<Guid>> QueueDownloadRefbookVersion(string refbookCode, 
        CancellationToken cancellationToken)
    {
        // The request has no body, so the refbook code and the cancellation token are the only
        // inputs the service receives.
        var queueWorkItem = await _rosstatRefbookVersionService.QueueDownloadRefbookVersionAsync(refbookCode, cancellationToken);
        return Ok(queueWorkItem);
    }
}
