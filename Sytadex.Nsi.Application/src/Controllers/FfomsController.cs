using Sytadex.Nsi.Application.Service.NsiFfoms;
using Sytadex.Nsi.Dto.NsiFfoms;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers;

/// <summary>
/// Методы НСИ ФФОМС
/// </summary>
[ApiController]
[Route("nsiFfoms")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class FfomsController : ControllerBase
{
    /// <summary>
    /// The class-level [Authorize] covers both actions, so every call needs an authenticated user.
    /// </summary>
    private readonly NsiFfomsService _nsiFfomsService;

    public FfomsController(NsiFfomsService nsiFfomsService)
    {
        _nsiFfomsService = nsiFfomsService;
    }

    /// <summary>
    /// Получение списка уникальных кодов и ссылок из НСИ ФФОМС
    /// </summary>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns></returns>
    [HttpGet("fedPackDictionaryVersions")]
    public async Task<ActionResult<NsiFfomsFedPackDictionaryVersionResponse>> FedPackDictionaryVersions(
        CancellationToken cancellationToken)
    {
        // This endpoint takes no filter. The route name says versions, but the call it makes is
        // SearchDictionaryAsync.
        var result = await _nsiFfomsService.SearchDictionaryAsync(cancellationToken);

        return Ok(result);
    }

    /// <summary>
    /// Получение списка версий из НСИ ФФОМС
    /// </summary>
    /// <param name="nsiFfomsVersionRequest">Запрос на получение списка версий из НСИ ФФОМС</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns></returns>
    [HttpGet("versions")]
    public async Task<ActionResult<NsiFfomsVersionResponse>> Versions(
        [FromQuery] NsiFfomsVersionRequest nsiFfomsVersionRequest,
        CancellationToken cancellationToken)
    {
        // [FromQuery] fills the request's properties from query-string parameters with matching
        // names.
        var result = await _nsiFfomsService.VersionsAsync(
            nsiFfomsVersionRequest,
            cancellationToken);

        return Ok(result);
    }
}
