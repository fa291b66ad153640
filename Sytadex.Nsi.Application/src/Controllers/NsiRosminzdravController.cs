/*
 * Exposes two authenticated GET endpoints under nsiRosminzdrav. Each binds its request object from
 * the query string, hands it with the request's cancellation token to the injected
 * NsiRosminzdravService, and answers 200 with whatever the service returns.
 */
using Sytadex.Nsi.Application.Service.NsiRosminzdrav;
using Sytadex.Nsi.Dto.NsiRosminzdrav;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers;

/// <inheritdoc />
[ApiController]
[Route("nsiRosminzdrav")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class NsiRosminzdravController : ControllerBase
{
    private readonly NsiRosminzdravService _frnsiService;

    public NsiRosminzdravController(NsiRosminzdravService frnsiService)
    {
        _frnsiService = frnsiService;
    }

    [HttpGet("searchDictionary")]
    public async Task<ActionResult<NsiRosminzdravSearchDictionaryResponse>> SearchDictionary(
        [FromQuery] NsiRosminzdravSearchDictionaryRequest frnsiSearchDictionaryRequest,
        CancellationToken cancellationToken)
    {
        // Nothing is checked here, so any exception from the service propagates into the ASP.NET
        // Core pipeline.
        var data = await _frnsiService.SearchDictionaryAsync(frnsiSearchDictionaryRequest, cancellationToken);
        return Ok(data);
    }

    [HttpGet("versions")]
    public async Task<ActionResult<NsiRosminzdravVersionResponse>> Versions(
        [FromQuery] NsiRosminzdravVersionsRequest frnsiVersionsRequest,
        CancellationToken cancellationToken)
    {
        // Same pass-through pattern as SearchDictionary, this time against the service's version
        // lookup.
        var data = await _frnsiService.VersionsAsync(frnsiVersionsRequest, cancellationToken);
        return Ok(data);
    }
}
