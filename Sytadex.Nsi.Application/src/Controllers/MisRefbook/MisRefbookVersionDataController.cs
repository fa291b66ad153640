using Sytadex.Nsi.Application.Service.Refbook;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.Refbook;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers.MisRefbook;

/// <summary>
/// Внутренние данные версий справочников "Москва"
/// </summary>
[ApiController]
[Route("misRefbook/{refbookCode}/version/{version}/data")]
[ApiExplorerSettings(GroupName = "public")]
public class MisRefbookVersionDataController : ControllerBase
{
	/// <summary>
	/// This uses the same service and actions as RefbookVersionDataController, exposed in the
	/// "public" group. The full export here has no [Authorize].
	/// </summary>
	private readonly RefbookVersionDataService _refbookVersionDataService;

	public MisRefbookVersionDataController(RefbookVersionDataService refbookVersionDataService)
	{
		_refbookVersionDataService = refbookVersionDataService;
	}

	/// <summary>
	/// Просмотр данных по справочнику указанной версии.
	/// </summary>
	/// <param name="refbookCode">Код справочника.</param>
	/// <param name="version">Код версии справочника (semver).</param>
	/// <returns>Данные по справочнику указанной версии</returns>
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
	/// Скачать справочник целиком.
	/// </summary>
	/// <param name="refbookCode">Код справочника.</param>
	/// <param name="version">Код версии справочника (semver).</param>
	/// <param name="refbookVersionDataDownloadFullRequest">Настройки формирования выгрузки</param>
	/// <returns>Файл выгрузки справочника</returns>
	[HttpPost("downloadFull")]
	public async Task<FileStreamResult> DownloadFull(string refbookCode, string version,
		RefbookVersionDataDownloadFullRequest refbookVersionDataDownloadFullRequest,
		CancellationToken cancellationToken)
	{
		// The settings object binds from the body because ApiController infers body binding for
		// complex types. The framework disposes the returned stream after sending, so the service
		// must hand it over open.
		var result = await _refbookVersionDataService.DownloadFullAsync(refbookCode, version,
			refbookVersionDataDownloadFullRequest, cancellationToken);
		return File(result.File, "application/octet-stream", result.FileName);
	}
}
