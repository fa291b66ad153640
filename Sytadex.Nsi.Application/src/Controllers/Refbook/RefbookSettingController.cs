using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Application.Service.Refbook;
using Sytadex.Nsi.Dto.Refbook;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers.Refbook;

/// <summary>
/// Настройка справочника
/// </summary>
[ApiController]
[Route("refbook/{refbookCode}/setting")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class RefbookSettingController : ControllerBase
{
	/// <summary>
	/// Every action here sits under the class-level [Authorize]. The refbook code comes from the
	/// route segment, so this one controller serves settings for any registry entry.
	/// </summary>
	private readonly RefbookSettingService _refbookSettingService;

	public RefbookSettingController(RefbookSettingService refbookSettingService)
	{
		_refbookSettingService = refbookSettingService;
	}

	/// <summary>
	/// Получить настройки справочника.
	/// </summary>
	[HttpGet]
	public async Task<ActionResult<RefbookSettingDataBase>> Get(string refbookCode,
		CancellationToken cancellationToken)
	{
		var result = await _refbookSettingService.GetAsync(refbookCode, cancellationToken);
		// Returned as the declared base type, so the answer carries its "!t" discriminator.
		return result;
	}

	/// <summary>
	/// Сохранить настройки справочника.
	/// </summary>
	[HttpPost]
	public async Task<ActionResult<SaveResponse?>> Save(string refbookCode,
		[FromBody] RefbookSettingDataBase refbookSetting, CancellationToken cancellationToken)
	{
		// With ApiController, a body that fails model validation gets a 400 before this runs. The
		// service's nullable SaveResponse goes back as-is with 200.
		var result = await _refbookSettingService.SaveAsync(refbookCode, refbookSetting, cancellationToken);
		return Ok(result);
	}
}
