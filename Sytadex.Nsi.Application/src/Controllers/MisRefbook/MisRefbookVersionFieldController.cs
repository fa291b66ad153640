/*
 * Lists the fields of one refbook version from a public GET endpoint. refbookCode and version are
 * both taken from the route and passed with the cancellation token to the field service, whose
 * BaseList is returned with 200.
 */
using Sytadex.Nsi.Application.Service.Refbook;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.Mis.Refbook;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers.MisRefbook;

/// <summary>
/// Поля версии справочника
/// </summary>
[ApiController]
[Route("misRefbook/{refbookCode}/version/{version}/field")]
[ApiExplorerSettings(GroupName = "public")]
public class MisRefbookVersionFieldController : ControllerBase
{
	private readonly RefbookVersionFieldService _refbookVersionFieldService;

	public MisRefbookVersionFieldController(RefbookVersionFieldService refbookVersionFieldService)
	{
		_refbookVersionFieldService = refbookVersionFieldService;
	}

	/// <summary>
	/// Список полей справочника
	/// </summary>
	[HttpGet]
	public async Task<ActionResult<BaseList<RefbookVersionField>>> ListShort(string refbookCode, string version,
		CancellationToken cancellationToken)
	{
		// For example, GET misRefbook/ABC/version/1.0.0/field passes "ABC" and "1.0.0"; the
		// version is a string code, not a numeric ID.
		var result = await _refbookVersionFieldService.ListAsync(refbookCode, version, cancellationToken);
		return Ok(result);
	}
}
