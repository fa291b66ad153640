using Sytadex.Nsi.Application.Service.NsiEsklp;
using Sytadex.Nsi.Dto.NsiEsklp;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers;

/// <summary>
/// Методы НСИ ЕСКЛП
/// </summary>
[ApiController]
[Route("nsiEsklp")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class NsiEsklpController : ControllerBase
{
    /// <summary>
    /// The class-level [Authorize] applies to the single action here.
    /// </summary>
    private readonly NsiEsklpService _nsiEsklpService;

    public NsiEsklpController(NsiEsklpService nsiEsklpService)
    {
        _nsiEsklpService = nsiEsklpService;
    }

    /// <summary>
    /// Получение списка файлов из НСИ ЕСКЛП
    /// </summary>
    /// <param name="nsiEsklpFileRequest">Запрос на получение списка файлов из НСИ ЕСКЛП</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns></returns>
    [HttpGet("files")]
    public async Task<ActionResult<NsiEsklpFileResponse>> EsklpFiles(
        [FromQuery] NsiEsklpFileRequest nsiEsklpFileRequest,
        CancellationToken cancellationToken)
    {
        // [FromQuery] binds the request's properties from the query string. The service result is
        // wrapped in Ok, so success is a 200.
        var result = await _nsiEsklpService.FilesAsync(
            nsiEsklpFileRequest,
            cancellationToken);

        return Ok(result);
    }
}
