/*
 * Returns a filtered, paged list of refbooks from a public GET endpoint that has no [Authorize]
 * attribute. The query-string filter is bound into the request object and passed with the
 * cancellation token to the service, whose PageList is returned with 200.
 */
using Sytadex.Nsi.Application.Service.MisRefbook;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.MisRefbook;
using Sytadex.Nsi.Dto.Refbook;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers.MisRefbook;

/// <summary>
/// Внутренние справочники "Москва".
/// </summary>
[ApiController]
[Route("misRefbook")]
[ApiExplorerSettings(GroupName = "public")]
public class MisRefbookController : ControllerBase
{
	private readonly MisRefbookService _misRefbookService;

	public MisRefbookController(MisRefbookService misRefbookService)
	{
		_misRefbookService = misRefbookService;
	}

	/// <summary>
	/// Список справочников с отбором.
	/// </summary>
	[HttpGet("view")]
	public async Task<ActionResult<PageList<RefbookView>>> ListView([FromQuery] MisRefbookRequest misRefbookRequest,
		CancellationToken cancellationToken)
	{
		// The filter properties come from query parameters because the request object is marked
		// [FromQuery], not from a body.
		var result = await _misRefbookService.ListViewAsync(misRefbookRequest, cancellationToken);
		return Ok(result);
	}
}
