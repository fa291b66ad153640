/*
 * Reads, saves and deletes one named setting at setting/{name}, always taking the name from the
 * route and leaving all the work to SettingService. Payloads use the polymorphic SettingDataBase
 * type in both directions.
 */
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.Setting;
using Sytadex.Nsi.Application.Service.Setting;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers.Setting;

/// <summary>
///     Контроллер настроек
/// </summary>
[ApiController]
[Route("setting/{name}")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class SettingController : ControllerBase
{
    private readonly SettingService _settingService;

    public SettingController(SettingService settingService)
    {
        _settingService = settingService;
    }
    
    [HttpGet]
    public async Task<ActionResult<SettingDataBase>> Get(
        string name,
        CancellationToken cancellationToken)
    {
        var setting = await _settingService.GetSettingByNameAsync(name, cancellationToken);
        // Returned as the declared base type, so the answer carries its "!t" discriminator.
        return setting;
    }
    
    [HttpPost]
    public async Task<ActionResult<SaveResponse>> Save(
        string name,
        [FromBody] SettingDataBase setting,
        CancellationToken cancellationToken)
    {
        // The route name and the body go to the service separately, and the response carries the
        // SaveResponse the service returns.
        var saveResponse = await _settingService.SaveAsync(name, setting, cancellationToken);
        return Ok(saveResponse);
    }
    
    [HttpDelete]
    public async Task<ActionResult> Delete(
        string name,
        CancellationToken cancellationToken)
    {
        // Responds 200 with no body once the service has deleted the named setting.
        await _settingService.DeleteByNameAsync(name, cancellationToken);
        return Ok();
    }
}
