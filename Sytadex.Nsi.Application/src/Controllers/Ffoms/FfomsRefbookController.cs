/*
 * Provides an authorized POST endpoint that forwards the JSON download request to the refbook
 * service and returns an empty 200 after the service task completes.
 */
using Sytadex.Nsi.Application.Service.Ffoms;
using Sytadex.Nsi.Dto.Ffoms;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers.Ffoms;

/// <summary>
/// ФФОМС справочники
/// </summary>
[ApiController]
[Route("ffomsRefbook")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class FfomsRefbookController : ControllerBase
{
	private readonly FfomsRefbookService _ffomsRefbookService;

	public FfomsRefbookController(FfomsRefbookService ffomsRefbookService)
	{
		_ffomsRefbookService = ffomsRefbookService;
	}

	/// <summary>
	///  Запускает скачивание спраочников ФФОМС
	/// </summary>
	[HttpPost("download")]
	public async Task<ActionResult> Download([FromBody] FfomsRefbookDownloadRequest ffomsRefbookDownloadRequest,
		CancellationToken cancellationToken)
	{
		// With [ApiController], a body that fails model binding or validation produces a 400
		// before this action runs, so the service sees only a bound request.
		await _ffomsRefbookService.DownloadRefbookAsync(ffomsRefbookDownloadRequest);
		return Ok();
	}
}
