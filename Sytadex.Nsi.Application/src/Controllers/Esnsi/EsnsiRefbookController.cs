/*
 * Gives authorized clients one POST endpoint that passes the JSON body straight to the refbook
 * service and replies with an empty 200 once the service's task completes.
 */
using Sytadex.Nsi.Application.Service.Esnsi;
using Sytadex.Nsi.Dto.Esnsi;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;


namespace Sytadex.Nsi.Application.Controllers.Esnsi;

/// <summary>
/// Федеральные справочники, загружаемые по ЕСНСИ
/// </summary>
[ApiController]
[Route("esnsiRefbook")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class EsnsiRefbookController : ControllerBase
{
	private readonly EsnsiRefbookService _esnsiRefbookService;

	public EsnsiRefbookController(EsnsiRefbookService esnsiRefbookService)
	{
		_esnsiRefbookService = esnsiRefbookService;
	}

	/// <summary>
	///  Запустить скачивание спраочников из ЕСНСИ.
	/// </summary>
	[HttpPost("download")]
	public async Task<ActionResult> Download([FromBody] EsnsiRefbookDownloadRequest esnsiRefbookDownloadRequest)
	{
		// The call is awaited before answering, so the 200 is sent only after the service call
		// finishes; a thrown exception skips Ok() and propagates.
		await _esnsiRefbookService.DownloadRefbookAsync(esnsiRefbookDownloadRequest);
		return Ok();
	}
}
