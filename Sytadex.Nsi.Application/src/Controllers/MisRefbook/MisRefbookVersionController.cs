using Sytadex.Nsi.Application.Service.Refbook;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.Mis.Refbook;
using Sytadex.Nsi.Dto.Refbook;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers.MisRefbook;

/// <summary>
/// Внутренние версии справочников "Москва"
/// </summary>
[ApiController]
[Route("misRefbook/{refbookCode}/version")]
[ApiExplorerSettings(GroupName = "public")]
public class MisRefbookVersionController : ControllerBase
{
	/// <summary>
	/// This mirrors the read actions of RefbookVersionController over the same
	/// RefbookVersionService. It sits in the "public" group, with no [Authorize] and no delete.
	/// Both controllers return the same data, so service changes show in both.
	/// </summary>
	private readonly RefbookVersionService _refbookVersionService;

	public MisRefbookVersionController(RefbookVersionService refbookVersionService)
	{
		_refbookVersionService = refbookVersionService;
	}

	/// <summary>
	/// Сокращенная информация по версиям справочника (с отбором записей).
	/// </summary>
	/// <param name="refbookCode">Код справочника.</param>
	/// <param name="refbookVersionRequest">Параметры отбора записей с пагинацией.</param>
	/// <returns>Сокращенная информация </returns>
	[HttpGet("short")]
	public async Task<ActionResult<BaseList<RefbookVersionShort>>> ListShort(string refbookCode,
		[FromQuery] RefbookVersionRequest refbookVersionRequest, CancellationToken cancellationToken)
	{
		var result = await _refbookVersionService.ListShortAsync(refbookCode, refbookVersionRequest, cancellationToken);
		return Ok(result);
	}

	/// <summary>
	/// Расширенная информация по версиям справочника (с отбором записей).
	/// </summary>
	/// <param name="refbookCode">Код справочника.</param>
	/// <param name="refbookVersionRequest">Параметры отбора записей с пагинацией.</param>
	/// <returns>Расширенная информация по версиям справочника (с отбором записей).</returns>
	[HttpGet("view")]
	public async Task<ActionResult<PageList<RefbookVersionView>>> ListView(string refbookCode,
		[FromQuery] RefbookVersionRequest refbookVersionRequest, CancellationToken cancellationToken)
	{
		var result = await _refbookVersionService.ListViewAsync(refbookCode, refbookVersionRequest, cancellationToken);
		return Ok(result);
	}

	/// <summary>
	/// Получить версию справочника по ID.
	/// </summary>
	/// <param name="refbookCode">Код справочника.</param>
	/// <param name="refbookVersionId">Идентификатор версии справочника.</param>
	/// <returns>Версия справочника по ID</returns>
	[HttpGet("{refbookVersionId:int}")]
	public async Task<ActionResult<RefbookVersion>> GetById(string refbookCode, int refbookVersionId,
		CancellationToken cancellationToken)
	{
		// The :int constraint sends a non-numeric id to a 404 rather than to a binding error.
		var result = await _refbookVersionService.GetByIdAsync(refbookCode, refbookVersionId, cancellationToken);
		return Ok(result);
	}
}
