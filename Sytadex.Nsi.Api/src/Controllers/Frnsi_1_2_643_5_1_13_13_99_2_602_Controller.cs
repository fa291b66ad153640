/*
 * Serves one reference-book route, with the prefix given in the Route attribute below. A single
 * GET reads the version segment as a plain string and binds this book's own request type from the
 * query string. It hands both to the service and returns the page of item views as a 200 result.
 */
using Sytadex.Nsi.Api.Model.Request;
using Sytadex.Nsi.Api.Service;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.Refbook;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Api.Controllers;

/// <summary>
/// Because ApiExplorerSettings sits on the class, each action is published in both the public and
/// service API groups.
/// </summary>
[ApiController]
[Route("refbook/1.2.643.5.1.13.13.99.2.602")]
[ApiExplorerSettings(GroupName = "public,service")]
public class Frnsi_1_2_643_5_1_13_13_99_2_602_Controller : ControllerBase
{
	private readonly Frnsi_1_2_643_5_1_13_13_99_2_602_Service _frnsi_1_2_643_5_1_13_13_99_2_602_Service;

	public Frnsi_1_2_643_5_1_13_13_99_2_602_Controller(Frnsi_1_2_643_5_1_13_13_99_2_602_Service frnsi_1_2_643_5_1_13_13_99_2_602_Service)
	{
		_frnsi_1_2_643_5_1_13_13_99_2_602_Service = frnsi_1_2_643_5_1_13_13_99_2_602_Service;
	}

	[HttpGet("version/{version}/data/view")]
	public async Task<ActionResult<PageList<RefbookVersionDataItemView>>> ListView(
		string version,
		[FromQuery] Frnsi_1_2_643_5_1_13_13_99_2_602_VersionDataRequest versionDataRequest,
		CancellationToken cancellationToken)
	{
		var result = await _frnsi_1_2_643_5_1_13_13_99_2_602_Service.ListViewAsync(
			version,
			versionDataRequest,
			cancellationToken);
		return Ok(result);
	}

}
