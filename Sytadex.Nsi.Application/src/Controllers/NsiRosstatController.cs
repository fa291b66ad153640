/*
 * Single authenticated GET endpoint, nsiRosstat/refbooks, which binds a NsiRosstatRefbookRequest
 * from the query string and returns the NsiRosstatService result as 200 OK.
 */
using Sytadex.Nsi.Dto.NsiRosstat;
using Sytadex.Nsi.Application.Service.NsiRosstat;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers;

/// <inheritdoc />
[ApiController]
[Route("nsiRosstat")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class NsiRosstatController : ControllerBase
{
    private readonly NsiRosstatService _nsiRosstatService;

    public NsiRosstatController(NsiRosstatService nsiRosstatService)
    {
        _nsiRosstatService = nsiRosstatService;
    }

    [HttpGet("refbooks")]
    public async Task<ActionResult<NsiRosstatRefbookResponse>> Refbooks(
        [FromQuery] NsiRosstatRefbookRequest nsiRosstatRefbookRequest,
        CancellationToken cancellationToken)
    {
        // The cancellation token is forwarded so the service can observe an aborted HTTP request;
        // the controller neither validates nor transforms anything.
        var data = await _nsiRosstatService.RefbooksAsync(nsiRosstatRefbookRequest, cancellationToken);
        return Ok(data);
    }
}
