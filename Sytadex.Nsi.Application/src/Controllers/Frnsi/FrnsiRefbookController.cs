/*
 * Offers an authorized POST endpoint that hands the JSON body to the refbook service and returns
 * an empty 200 when the awaited call completes.
 */
using Sytadex.Nsi.Application.Service.Frnsi;
using Sytadex.Nsi.Dto.Frnsi;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;


namespace Sytadex.Nsi.Application.Controllers.Frnsi;

/// <summary>
/// Федеральные справочники, загружаемые через Frnsi
/// </summary>
[ApiController]
[Route("frnsiRefbook")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class FrnsiRefbookController : ControllerBase
{
	private readonly FrnsiRefbookService _frnsiRefbookService;

	public FrnsiRefbookController(FrnsiRefbookService frnsiRefbookService)
	{
		_frnsiRefbookService = frnsiRefbookService;
	}

	/// <summary>
	///  Запускает скачивание спраочников из ФРНСИ
	/// </summary>
	[HttpPost("download")]
	public async Task<ActionResult> Download([FromBody] FrnsiRefbookDownloadRequest frnsiRefbookDownloadRequest)
	{
		// Any exception from the service propagates out of the action, so the client gets the
		// pipeline's error response instead of the 200.
		await _frnsiRefbookService.DownloadRefbookAsync(frnsiRefbookDownloadRequest);
		return Ok();
	}
}
