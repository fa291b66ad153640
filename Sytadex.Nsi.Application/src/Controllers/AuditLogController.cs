using Sytadex.Nsi.Application.Service.AuditLog;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.AuditLog;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers;

/// <summary>
/// Управление журналом аудита
/// </summary>
[ApiController]
[Route("auditLog")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class AuditLogController : ControllerBase
{
    private readonly AuditLogService _auditLogService;
    
    public AuditLogController(AuditLogService auditLogService)
    {
        _auditLogService = auditLogService;
    }

    /// <summary>
    /// Получить список записей журнала аудита по запросу
    /// </summary>
    /// <param name="auditLogRequest">Запрос по списку записей</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns></returns>
    [HttpGet("view")]
    public async Task<ActionResult<PageList<AuditLogView>>> ListView([FromQuery]AuditLogRequest auditLogRequest,
        CancellationToken cancellationToken)
    {
        var result = await _auditLogService.ListViewAsync(
            auditLogRequest,
            cancellationToken);
        
        return Ok(result);
    }
    
    /// <summary>
    /// Опубликовать последнюю запись в передачу
    /// </summary>
    /// <param name="auditLogPublishLastRequest">Запрос на публикацию последней записи в передачу</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns></returns>
    [HttpPost("publishLastRefbookRecord")]
    public async Task<ActionResult> PublishLastRefbookRecord([FromBody]AuditLogPublishLastRequest auditLogPublishLastRequest,
        CancellationToken cancellationToken)
    {
        await _auditLogService.PublishLastRefbookRecordAsync(
            auditLogPublishLastRequest,
            cancellationToken);
        
        return Ok();
    }
    
    /// <summary>
    /// Поставить в очередь правильную очистку справочника
    /// </summary>
    /// <param name="auditLogVacuumRequest">Запрос на добавление в очередь правильной очистки справочника</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns></returns>
    [HttpPost("vacuumQueueRun")]
    public async Task<ActionResult> VacuumQueueRun([FromBody]AuditLogVacuumRequest auditLogVacuumRequest,
        CancellationToken cancellationToken)
    {
        var result = await _auditLogService
            .VacuumQueueRunAsync(
                auditLogVacuumRequest,
                cancellationToken);
        
        return Ok(result);
    }
}
