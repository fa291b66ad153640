/*
 * Single authenticated DELETE endpoint, refbook/esklp/version/{version}, which passes the version
 * string from the route to RefbookEsklpVersionService.
 */
using Sytadex.Nsi.Dto.Mis.Refbook;
using Sytadex.Nsi.Application.Service.Refbook;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers.Refbook;

/// <summary>
///     Контроллер версии единого справочника
/// </summary>
[ApiController]
[Route("refbook/esklp/version")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class RefbookEsklpVersionController : ControllerBase
{
    private readonly RefbookEsklpVersionService _refbookEsklpVersionService;

    public RefbookEsklpVersionController(RefbookEsklpVersionService refbookEsklpVersionService)
    {
        _refbookEsklpVersionService = refbookEsklpVersionService;
    }

    [HttpDelete("{version}")]
    public async Task<ActionResult<RefbookVersion>> DeleteById(string version,
        CancellationToken cancellationToken)
    {
        // The version is an unconstrained string segment, and the response is 200 with no body
        // after the service finishes.
        await _refbookEsklpVersionService.DeleteAsync(version, cancellationToken);
        return Ok();
    }
}
