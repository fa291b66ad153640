using Sytadex.Nsi.Application.Service.NsiSytadex;
using Sytadex.Nsi.Dto.NsiSytadex;
using Sytadex.Nsi.Dto.NsiSyreRex;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers;

/// <summary>
/// Методы НСИ Sytadex
/// </summary>
[ApiController]
[Route("nsiSytadex")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class NsiSytadexController : ControllerBase
{
    /// <summary>
    /// The class-level [Authorize] applies to all three actions, so none of them is reachable
    /// without an authenticated user.
    /// </summary>
    private readonly NsiSytadexService _nsiSytadexService;

    public NsiSytadexController(NsiSytadexService nsiSytadexService)
    {
        _nsiSytadexService = nsiSytadexService;
    }

    /// <summary>
    /// Получение информации об источниках данных из НСИ еГИСЗ
    /// </summary>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns></returns>
    [HttpGet("dataSource")]
    public async Task<ActionResult<NsiSytadexDataSourceResponse>> DataSource(CancellationToken cancellationToken)
    {
        // DataSource takes no filter. It always answers with whatever the service returns, wrapped
        // in a 200.
        var result = await _nsiSytadexService.DataSourceAsync(cancellationToken);

        return Ok(result);
    }

    /// <summary>
    /// Поиск записей по справочнику из НСИ еГИСЗ
    /// </summary>
    /// <param name="nsiSytadexSearchDictionaryRequest">Запрос на поиск записей в источниках данных НСИ еГИСЗ</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns></returns>
    [HttpGet("searchDictionary")]
    public async Task<ActionResult<NsiSytadexDictionaryResponse>> SearchDictionary(
        [FromQuery] NsiSytadexSearchDictionaryRequest nsiSytadexSearchDictionaryRequest,
        CancellationToken cancellationToken)
    {
        // [FromQuery] binds the search request's properties from query-string parameters. Changing
        // a property name therefore changes the query parameter clients must send.
        var result = await _nsiSytadexService.SearchDictionaryAsync(
            nsiSytadexSearchDictionaryRequest,
            cancellationToken);

        return Ok(result);
    }

    /// <summary>
    /// Получение версии по справочнику из НСИ еГИСЗ
    /// </summary>
    /// <param name="nsiSytadexVersionsRequest">Запрос на получение версии по справочнику НСИ еГИСЗ</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns></returns>
    [HttpGet("versions")]
    public async Task<ActionResult<NsiSytadexVersionResponse>> Versions(
        [FromQuery] NsiSytadexVersionRequest nsiSytadexVersionsRequest,
        CancellationToken cancellationToken)
    {
        // This action is bound the same way, from the query string by property name. The response
        // is wrapped in Ok, so a successful call is a 200.
        var result = await _nsiSytadexService.VersionsAsync(
            nsiSytadexVersionsRequest,
            cancellationToken);

        return Ok(result);
    }
}
