using Sytadex.Nsi.Application.Service.NsiEsnsi;
using Sytadex.Nsi.Dto.NsiEsnsi;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers;

/// <summary>
/// Методы НСИ ЕСНСИ
/// </summary>
[ApiController]
[Route("nsiEnsi")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class NsiEsnsiController : ControllerBase
{
    /// <summary>
    /// The route segment is "nsiEnsi", so clients call /nsiEnsi/classifiers. The class name does
    /// not set the path, and the attribute does.
    /// </summary>
    private readonly NsiEsnsiService _nsiEsnsiService;

    public NsiEsnsiController(NsiEsnsiService nsiEsnsiService)
    {
        _nsiEsnsiService = nsiEsnsiService;
    }

    /// <summary>
    /// Получение списка классификаторов из НСИ ЕСНСИ
    /// </summary>
    /// <param name="nsiEsnsiClassifiersRequest">Запрос на получение списка классификаторов из НСИ ЕСНСИ</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns></returns>
    [HttpGet("classifiers")]
    public async Task<ActionResult<NsiEsnsiClassifiersResponse>> Classifiers(
        [FromQuery] NsiEsnsiClassifiersRequest nsiEsnsiClassifiersRequest,
        CancellationToken cancellationToken)
    {
        // [FromQuery] binds the request from query-string parameters. The result is always wrapped
        // in Ok.
        var result = await _nsiEsnsiService.ClassifiersAsync(
            nsiEsnsiClassifiersRequest,
            cancellationToken);

        return Ok(result);
    }
}
