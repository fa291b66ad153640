/*
 * Serves version listings and single versions of a refbook under refbook/{refbookCode}/version,
 * and deletes a version by ID. Each action passes the route code, its other inputs and the
 * cancellation token to the same version service. The class has no [Authorize] attribute, so reads
 * are open, while DeleteById carries its own attribute and therefore needs an authenticated
 * caller.
 */
using Sytadex.Nsi.Application.Service.Refbook;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.Mis.Refbook;
using Sytadex.Nsi.Dto.Refbook;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers.Refbook;

/// <summary>
/// Версии справочника
/// </summary>
[ApiController]
[Route("refbook/{refbookCode}/version")]
[ApiExplorerSettings(GroupName = "service")]
public class RefbookVersionController : ControllerBase
{
	private readonly RefbookVersionService _refbookVersionService;

	public RefbookVersionController(RefbookVersionService refbookVersionService)
	{
		_refbookVersionService = refbookVersionService;
	}

	/// <summary>
	/// Получить информацию версий справочника (с отбором записей)
	/// </summary>
	[HttpGet("short")]
	public async Task<ActionResult<BaseList<RefbookVersionShort>>> ListShort(string refbookCode,
		[FromQuery] RefbookVersionRequest refbookVersionRequest, CancellationToken cancellationToken)
	{
		// ListShort and ListView take the same query-bound RefbookVersionRequest and differ only
		// in the service method they call and the result type: a BaseList of short items versus a
		// PageList of views.
		var result = await _refbookVersionService.ListShortAsync(refbookCode, refbookVersionRequest, cancellationToken);
		return Ok(result);
	}

	/// <summary>
	/// Получить информацию по версиям справочника (с отбором записей)
	/// </summary>
	[HttpGet("view")]
	public async Task<ActionResult<PageList<RefbookVersionView>>> ListView(string refbookCode,
		[FromQuery] RefbookVersionRequest refbookVersionRequest, CancellationToken cancellationToken)
	{
		var result = await _refbookVersionService.ListViewAsync(refbookCode, refbookVersionRequest, cancellationToken);
		return Ok(result);
	}

	/// <summary>
	/// Получить версию справочника по ID
	/// </summary>
	[HttpGet("{refbookVersionId:int}")]
	public async Task<ActionResult<RefbookVersion>> GetById(string refbookCode, int refbookVersionId,
		CancellationToken cancellationToken)
	{
		// The :int constraint keeps this route from matching "short" or "view". GET
		// refbook/ABC/version/42 reaches this action, while refbook/ABC/version/x matches no
		// action and returns 404.
		var result = await _refbookVersionService.GetByIdAsync(refbookCode, refbookVersionId, cancellationToken);
		return Ok(result);
	}

	/// <summary>
	/// Удалить версию справочника по ID
	/// </summary>
	[HttpDelete("{refbookVersionId:int}")]
	[Authorize]
	public async Task<ActionResult<RefbookVersion>> DeleteById(string refbookCode, int refbookVersionId,
		CancellationToken cancellationToken)
	{
		// The deletion is awaited and an empty 200 follows; an exception from the service skips
		// Ok() and propagates.
		await _refbookVersionService.DeleteIdAsync(refbookCode, refbookVersionId, cancellationToken);
		return Ok();
	}
}
