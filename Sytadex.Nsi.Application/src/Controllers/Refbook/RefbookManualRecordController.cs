/*
 * Answers GET {refbookCode}/{recordId}/isManual with the boolean that MisEntityService.IsManual
 * returns for that record.
 */
using Microsoft.AspNetCore.Mvc;
using Sytadex.Nsi.Application.Service.Mis;

namespace Sytadex.Nsi.Application.Controllers.Refbook;

/// <summary>
///     Контроллер записи справочника
/// </summary>
[ApiController]
[Route("{refbookCode}/{recordId}")]
[ApiExplorerSettings(GroupName = "service")]
public class RefbookManualRecordController : ControllerBase
{
    private readonly MisEntityService _misEntityService;

    public RefbookManualRecordController(MisEntityService misEntityService)
    {
        _misEntityService = misEntityService;
    }

    /// <summary>
    /// recordId is an int with no route constraint, so a non-numeric value fails model binding and
    /// ApiController answers 400 before the action runs.
    /// </summary>
    [HttpGet("isManual")]
    public async Task<ActionResult<bool>> GetIsManual(string refbookCode, int recordId, CancellationToken cancellationToken)
    {
        var isManual = await _misEntityService.IsManual(refbookCode, recordId, cancellationToken);
        return Ok(isManual);
    }
}
