/*
 * Queues a download of a version of one federal refbook identified by the federalOid route
 * segment. That identifier, the JSON request body and the cancellation token go to the version
 * service in one call, and its Guid comes back in a 200 response.
 */
using Sytadex.Nsi.Application.Service.Frnsi;
using Sytadex.Nsi.Dto.Frnsi;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers.Frnsi;

/// <summary>
/// Версии федерального справочника, загружаемого через Frnsi.
/// </summary>
[ApiController]
[Route("frnsiRefbook/{federalOid}/version")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class FrnsiRefbookVersionController : ControllerBase
{
	private readonly FrnsiRefbookVersionService _frnsiRefbookVersionService;

	public FrnsiRefbookVersionController(FrnsiRefbookVersionService frnsiRefbookVersionService)
	{
		_frnsiRefbookVersionService = frnsiRefbookVersionService;
	}

	/// <summary>
	///  Поставить в очередь на загрузку версии федерального справочника. 
	/// </summary>
	[HttpPost("queueDownload")]
	public async Task<ActionResult<Guid>> QueueDownloadRefbookVersion(string federalOid,
		[FromBody] QueueFrnsiRefbookVersionDownloadRequest frnsiRefbookVersionDownloadRequest,
		CancellationToken cancellationToken)
	{
		// federalOid is bound from the route template by name; for example, POST
		// frnsiRefbook/X/version/queueDownload passes "X". Renaming the parameter without also
		// changing the template would break that binding.
		var result =
			await _frnsiRefbookVersionService.QueueDownloadRefbookVersionAsync(federalOid,
				frnsiRefbookVersionDownloadRequest, cancellationToken);

		return Ok(result);
	}
}
