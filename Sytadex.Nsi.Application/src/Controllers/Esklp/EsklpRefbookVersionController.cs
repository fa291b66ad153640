/*
 * Accepts an authorized POST with a download request body, passes it and the request's
 * cancellation token to the version service, and answers 200 with the Guid the service returns for
 * the queued download.
 */
using Sytadex.Nsi.Application.Service.Esklp;
using Sytadex.Nsi.Dto.Esklp;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers.Esklp;

/// <summary>
/// Версии федерального справочника, загружаемого через ЕСКЛП.
/// </summary>
[ApiController]
[Route("esklpRefbook/version")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class EsklpRefbookVersionController : ControllerBase
{
	private readonly EsklpRefbookVersionService _esklpRefbookVersionService;

	public EsklpRefbookVersionController(EsklpRefbookVersionService esklpRefbookVersionService)
	{
		_esklpRefbookVersionService = esklpRefbookVersionService;
	}

	/// <summary>
	/// Поставить в очередь на загрузку версии клинического справочника. 
	/// </summary>
	[HttpPost("queueDownload")]
	public async Task<ActionResult<Guid>> QueueDownloadRefbookVersion(
		[FromBody] QueueEsklpRefbookVersionDownloadRequest esklpRefbookVersionDownloadRequest,
		CancellationToken cancellationToken)
	{
		// The Guid comes straight from the service and is returned unchanged in the 200 body; any
		// exception from the service propagates to the ASP.NET pipeline instead of being mapped
		// here.
		var result =
			await _esklpRefbookVersionService.QueueDownloadRefbookVersionAsync(esklpRefbookVersionDownloadRequest,
				cancellationToken);
		return Ok(result);
	}
}
