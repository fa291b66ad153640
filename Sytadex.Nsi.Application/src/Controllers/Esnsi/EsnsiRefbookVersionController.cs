/*
 * Queues a download of one refbook version identified by the refbookCode route segment. There is
 * no request body, so the service receives only the code and the cancellation token, and the Guid
 * it returns is sent back in a 200 response.
 */
using Sytadex.Nsi.Application.Service.Esnsi;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers.Esnsi;

/// <summary>
/// Версии федерального справочника, загружаемого через ЕСНСИ.
/// </summary>
[ApiController]
[Route("esnsiRefbook/{refbookCode}/version")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class EsnsiRefbookVersionController : ControllerBase
{
	private readonly EsnsiRefbookVersionService _esnsiRefbookVersionService;

	public EsnsiRefbookVersionController(EsnsiRefbookVersionService esnsiRefbookVersionService)
	{
		_esnsiRefbookVersionService = esnsiRefbookVersionService;
	}

	/// <summary>
	///  Поставить в очередь на загрузку версии федерального справочника. 
	/// </summary>
	[HttpPost("queueDownload")]
	public async Task<ActionResult<Guid>> QueueDownloadRefbookVersion(string refbookCode, CancellationToken cancellationToken)
	{
		// refbookCode is bound from the class-level route template by name; for example, POST
		// esnsiRefbook/ABC/version/queueDownload passes "ABC".
		var result =
			await _esnsiRefbookVersionService.QueueDownloadRefbookVersionAsync(refbookCode, cancellationToken);
		return Ok(result);
	}
}
