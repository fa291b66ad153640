/*
 * Exposes authenticated POST endpoints nested under sytadexRefbook/{refbookCode}/version that take
 * the refbook code from the route and a request body, hand both with the cancellation token to
 * SytadexRefbookVersionService, and return the service's result in a 200 response.
 */
using Sytadex.Nsi.Application.Service.Sytadex;
using Sytadex.Nsi.Dto.Sytadex;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers.Sytadex;

[ApiController]
[Route("sytadexRefbook/{refbookCode}/version")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class SytadexRefbookVersionController : ControllerBase
{
    private readonly SytadexRefbookVersionService _sytadexRefbookVersionService;

    public SytadexRefbookVersionController(SytadexRefbookVersionService sytadexRefbookVersionService)
    {
        _sytadexRefbookVersionService = sytadexRefbookVersionService;
    }

    /// <summary>
    /// refbookCode binds from the route segment of the same name; because the action is declared as
    /// plain ActionResult, API description tools see no type for the returned job id.
    /// </summary>
    [HttpPost("queueDownload")]
    public async Task<ActionResult> QueueDownloadRefbookVersion(string refbookCode, [FromBody] QueueSytadexRefbookVersionDownloadRequest queueSytadexRefbookVersionDownloadRequest, CancellationToken cancellationToken)
    {
        var jobId = await _sytadexRefbookVersionService.QueueDownloadRefbookVersionAsync(refbookCode, queueSytadexRefbookVersionDownloadRequest, cancellationToken);
        return Ok(jobId);
    }

    /// <summary>
    /// Same shape as the download action: the route code and body go to the service, and its
    /// returned value is echoed as the 200 body.
    /// </summary>
    [HttpPost("queueUnloadToMis")]
    public async Task<ActionResult> QueueUnloadToMis(string refbookCode, [FromBody] QueueSytadexRefbookVersionUnloadToMisRequest queueSytadexRefbookVersionUnloadToMisRequest, CancellationToken cancellationToken)
    {
        var queueUnloadToMisAsync = await _sytadexRefbookVersionService.QueueUnloadToMisAsync(refbookCode, queueSytadexRefbookVersionUnloadToMisRequest, cancellationToken);
        return Ok(queueUnloadToMisAsync);
    }
}
