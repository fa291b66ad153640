/*
 * Exposes a single paged GET under "firm" that binds a FirmRequest from the query string. It
 * forwards the request and the cancellation token to FirmService and returns the resulting page of
 * firms unchanged.
 */
using Sytadex.Nsi.Api.Model.Dto.Firm;
using Sytadex.Nsi.Api.Model.Request;
using Sytadex.Nsi.Api.Service;
using Sytadex.Nsi.Dto;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Api.Controllers;

[ApiController]
[Route("firm")]
public class FirmController : ControllerBase
{
	private readonly FirmService firmService;

	public FirmController(FirmService firmService)
	{
		this.firmService = firmService;
	}

	[HttpGet]
	[ApiExplorerSettings(GroupName = "public,service")]
	public async Task<PageList<Firm>> GetFirms([FromQuery] FirmRequest request, CancellationToken cancellationToken)
	{
		var response = await firmService.GetFirms(request, cancellationToken);
		return response;
	}
}
