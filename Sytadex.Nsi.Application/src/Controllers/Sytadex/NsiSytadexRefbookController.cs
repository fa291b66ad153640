/*
 * Exposes HTTP endpoints under the sytadexRefbook route, open only to authenticated callers, that
 * pass each request body or query straight to the injected SytadexRefbookService and return 200.
 * The controller keeps no state besides that service and adds no validation or mapping of its own,
 * so any rule on the inputs lives in the service.
 */
using Sytadex.Nsi.Application.Service.Sytadex;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.Sytadex;
using Sytadex.Nsi.Dto.SyreRex;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers.Sytadex;

[ApiController]
[Route("sytadexRefbook")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class NsiSytadexRefbookController : ControllerBase
{
    private readonly SytadexRefbookService _sytadexRefbookService;

    public NsiSytadexRefbookController(SytadexRefbookService sytadexRefbookService)
    {
        _sytadexRefbookService = sytadexRefbookService;
    }

    /// <summary>
    /// Awaits the service call without a cancellation token, then answers 200 with no body; an
    /// exception from the service propagates to the pipeline rather than being turned into a status
    /// code here.
    /// </summary>
    [HttpPost("download")]
    public async Task<ActionResult> Download([FromBody] SytadexRefbookDownloadRequest sytadexRefbookDownloadRequest)
    {
        await _sytadexRefbookService.DownloadRefbookAsync(sytadexRefbookDownloadRequest);

        return Ok();
    }

    /// <summary>
    /// Both ListView overloads share a name; routing tells them apart by their distinct GET paths,
    /// and the request object is bound from query-string values, so paging and filter fields arrive
    /// as URL parameters.
    /// </summary>
    [HttpGet("exportPackageGroup/view")]
    public async Task<ActionResult<PageList<SytadexRefbookExportPackageGroupView>>> ListView(
        [FromQuery] SytadexRefbookExportPackageGroupRequest sytadexRefbookExportPackageGroupRequest,
        CancellationToken cancellationToken)
    {
        var result = await _sytadexRefbookService.ListExportPackageGroupViewAsync(sytadexRefbookExportPackageGroupRequest, cancellationToken);

        return Ok(result);
    }

    [HttpGet("exportPackage/view")]
    public async Task<ActionResult<PageList<SytadexRefbookExportPackageView>>> ListView(
        [FromQuery] SytadexRefbookExportPackageRequest сleverRefbookExportPackageRequest,
        CancellationToken cancellationToken)
    {
        var result = await _sytadexRefbookService.ListExportPackageViewAsync(сleverRefbookExportPackageRequest, cancellationToken);

        return Ok(result);
    }

    /// <summary>
    /// Responds with the Guid the service returns for the queued request, serialized as the 200
    /// body.
    /// </summary>
    [HttpPost("exportPackage/download")]
    public async Task<ActionResult<Guid>> QueueExportPackageDownload(
        [FromBody] SytadexRefbookExportPackageDownloadRequest sytadexRefbookExportPackageDownloadRequest,
        CancellationToken cancellationToken)
    {
        var result = await _sytadexRefbookService.QueueExportPackageDownloadAsync(sytadexRefbookExportPackageDownloadRequest, cancellationToken);

        return Ok(result);
    }
}
