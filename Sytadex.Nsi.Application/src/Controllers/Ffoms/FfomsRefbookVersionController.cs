/*
 * Queues a download of a version of one refbook. The refbookCode route segment, the JSON body and
 * the request's cancellation token go to the version service in a single call, and the Guid the
 * service returns is sent back with 200.
 */
using Sytadex.Nsi.Application.Service.Ffoms;
using Sytadex.Nsi.Dto.Ffoms;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers.Ffoms;

/// <summary>
/// Версии справочника ФФОМС
/// </summary>
[ApiController]
[Route("ffomsRefbook/{refbookCode}/version")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class FfomsRefbookVersionController : ControllerBase
{
	private readonly FfomsRefbookVersionService _ffomsRefbookVersionService;

	public FfomsRefbookVersionController(FfomsRefbookVersionService ffomsRefbookVersionService)
	{
		_ffomsRefbookVersionService = ffomsRefbookVersionService;
	}

	/// <summary>
	///  Поставить в очередь на загрузку версии справочника ФФОМС
	/// </summary>
	[HttpPost("queueDownload")]
	public async Task<ActionResult<Guid>> QueueDownloadRefbookVersion(string refbookCode,
		[FromBody] QueueFfomsRefbookVersionDownloadRequest ffomsRefbookVersionDownloadRequest, CancellationToken cancellationToken)
	{
		// For example, POST ffomsRefbook/ABC/version/queueDownload with a JSON body passes "ABC"
		// as refbookCode alongside the deserialized request.
		var result =
			await _ffomsRefbookVersionService.QueueDownloadRefbookVersionAsync(refbookCode,
				ffomsRefbookVersionDownloadRequest, cancellationToken);
		return Ok(result);
	}
}
