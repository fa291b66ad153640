/*
 * Lists the fields of one refbook version for authorized callers. refbookCode and version come
 * from the route and go with the cancellation token to the field service, and its BaseList is
 * returned with 200.
 */
using Sytadex.Nsi.Application.Service.Refbook;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.Mis.Refbook;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers.Refbook;

/// <summary>
/// Поля версии справочника
/// </summary>
[ApiController]
[Route("refbook/{refbookCode}/version/{version}/field")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class RefbookVersionFieldController : ControllerBase
{
	private readonly RefbookVersionFieldService _refbookVersionFieldService;

	/// <summary>
	/// Список полей справочника
	/// </summary>
	[HttpGet]
	public async Task<ActionResult<BaseList<RefbookVersionField>>> ListShort(string refbookCode, string version,
		CancellationToken cancellationToken)
	{
		var result = await _refbookVersionFieldService.ListAsync(refbookCode, version, cancellationToken);
		return Ok(result);
	}

	/// <summary>
	/// The constructor is declared after the action, but member order has no effect; dependency
	/// injection supplies the service whenever a controller instance is created.
	/// </summary>
	public RefbookVersionFieldController(RefbookVersionFieldService refbookVersionFieldService)
	{
		_refbookVersionFieldService = refbookVersionFieldService;
	}
}
