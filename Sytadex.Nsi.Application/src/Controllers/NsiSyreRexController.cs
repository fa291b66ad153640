/*
 * Authenticated pass-through to NsiSyreRexService under nsiSyreRex. One GET lists data sources and
 * takes no input, and the other searches a dictionary using parameters bound from the query
 * string; both return the service result unchanged as 200 OK.
 */
using Sytadex.Nsi.Dto.NsiSyreRex;
using Sytadex.Nsi.Application.Service.NsiSyreRex;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers;

/// <inheritdoc />
[ApiController]
[Route("nsiSyreRex")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class NsiSyreRexController : ControllerBase
{
    private readonly NsiSyreRexService _nsiSyreRexService;

    public NsiSyreRexController(NsiSyreRexService nsiSyreRexService)
    {
        _nsiSyreRexService = nsiSyreRexService;
    }

    [HttpGet("dataSource")]
    public async Task<ActionResult<NsiSyreRexDataSourceResponse>> DataSource(CancellationToken cancellationToken)
    {
        // There are no request parameters, so only the cancellation token reaches the service.
        var data = await _nsiSyreRexService.DataSourceAsync(cancellationToken);
        return Ok(data);
    }

    [HttpGet("searchDictionary")]
    public async Task<ActionResult<NsiSyreRexDictionaryResponse>> SearchDictionary(
        [FromQuery] NsiSyreRexSearchDictionaryRequest syreRexSearchDictionaryRequest,
        CancellationToken cancellationToken)
    {
        // Model binding fills the request object from query-string values before this line runs.
        var data = await _nsiSyreRexService.SearchDictionaryAsync(syreRexSearchDictionaryRequest, cancellationToken);
        return Ok(data);
    }
}
