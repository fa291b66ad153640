/*
 * One authenticated POST, rosstatRefbook/download, that binds a RosstatRefbookDownloadRequest from
 * the JSON body and waits for RosstatRefbookService's download before answering 200.
 */
using Sytadex.Nsi.Application.Service.Rosstat;
using Sytadex.Nsi.Dto.Rosstat;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers.Rosstat;

/// <summary>
///     Загрузка справочника из Росстата
/// </summary>
[ApiController]
[Route("rosstatRefbook")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class RosstatRefbookController : ControllerBase
{
    private readonly RosstatRefbookService _rosstatRefbookService;
    
    public RosstatRefbookController(RosstatRefbookService rosstatRefbookService)
    {
        _rosstatRefbookService = rosstatRefbookService;
    }

    [HttpPost("download")]
    public async Task<ActionResult> Download(
        [FromBody] RosstatRefbookDownloadRequest rosstatRefbookDownloadRequest)
    {
        // No cancellation token is taken or passed, and the response waits for the whole download,
        // unlike the queued version endpoint that returns a Guid.
        await _rosstatRefbookService.DownloadRefbookAsync(rosstatRefbookDownloadRequest);
        return Ok();
    }
}
