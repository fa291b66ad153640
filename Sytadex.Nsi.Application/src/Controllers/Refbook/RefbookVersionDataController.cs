/*
 * Serves one refbook version's data. ListView returns a filtered page built from query parameters,
 * and DownloadFull turns the service's file result into a binary download. Both actions take
 * refbookCode and version from the route and pass them with the cancellation token to the same
 * data service.
 */
using Sytadex.Nsi.Application.Service.Refbook;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.Refbook;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers.Refbook;

[ApiController]
[Route("refbook/{refbookCode}/version/{version}/data")]
[ApiExplorerSettings(GroupName = "service")]
public class RefbookVersionDataController : ControllerBase
{
	private readonly RefbookVersionDataService _refbookVersionDataService;

	public RefbookVersionDataController(RefbookVersionDataService refbookVersionDataService)
	{
		_refbookVersionDataService = refbookVersionDataService;
	}

	/// <summary>
	/// Просмотр данных по справочнику указанной версии
	/// </summary>
	[HttpGet("view")]
	public async Task<ActionResult<PageList<RefbookVersionDataItemView>>> ListView(string refbookCode, string version,
		[FromQuery] RefbookVersionDataRequest refbookVersionDataRequest,
		CancellationToken cancellationToken)
	{
		var result = await _refbookVersionDataService.ListViewAsync(refbookCode, version, refbookVersionDataRequest,
			cancellationToken);
		return Ok(result);
	}

	/// <summary>
	/// Скачать справочник целиком
	/// </summary>
	[HttpPost("downloadFull")]
	public async Task<FileStreamResult> DownloadFull(string refbookCode, string version,
		RefbookVersionDataDownloadFullRequest refbookVersionDataDownloadFullRequest,
		CancellationToken cancellationToken)
	{
		// The request settings have no source attribute, so [ApiController] infers them from the
		// request body because they are a complex type.
		var result = await _refbookVersionDataService.DownloadFullAsync(refbookCode, version,
			refbookVersionDataDownloadFullRequest, cancellationToken);
		// The octet-stream type and the file name make ASP.NET send the stream as an attachment
		// named result.FileName; FileStreamResult writes the stream and then disposes it.
		return File(result.File, "application/octet-stream", result.FileName);
	}
}
