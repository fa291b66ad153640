/*
 * One authenticated POST, syreRexRefbook/download, that binds a SyreRexRefbookDownloadRequest from
 * the JSON body and waits for SyreRexRefbookService before replying 200 with no body.
 */
using Sytadex.Nsi.Application.Service.SyreRex;
using Sytadex.Nsi.Dto.SyreRex;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers.SyreRex;

/// <summary>
///     Загрузка справочника из SyreRex
/// </summary>
[ApiController]
[Route("syreRexRefbook")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class SyreRexRefbookController : ControllerBase
{
    private readonly SyreRexRefbookService _syreRexRefbookService;
    
    public SyreRexRefbookController(SyreRexRefbookService syreRexRefbookService)
    {
        _syreRexRefbookService = syreRexRefbookService;
    }

    [HttpPost("download")]
    public async Task<ActionResult> Download(
        [FromBody] SyreRexRefbookDownloadRequest syreRexRefbookDownloadRequest)
    {
        // No cancellation token is taken or forwarded, and the response waits for the whole call,
        // unlike the queued version endpoint.
        await _syreRexRefbookService.DownloadRefbookAsync(syreRexRefbookDownloadRequest);
        return Ok();
    }
}
