/*
 * Authenticated endpoints under queueTask for the task queue. One returns a paged view whose
 * filters come from the query string, and the other cancels a task by passing only the task's GUID
 * to QueueTaskService.
 */
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.QueueTask;
using Sytadex.Nsi.Application.Service.QueueTask;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers;

/// <summary>
///     Контроллер очереди задач
/// </summary>
[ApiController]
[Route("queueTask")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class QueueTaskController : ControllerBase
{
    private readonly QueueTaskService _queueTaskService;

    public QueueTaskController(QueueTaskService queueTaskService)
    {
        _queueTaskService = queueTaskService;
    }

    [HttpGet("view")]
    public async Task<ActionResult<PageList<QueueTaskView>>> ListView(
        [FromQuery] QueueTaskRequest queueTaskRequest,
        CancellationToken cancellationToken)
    {
        var queueTasks = await _queueTaskService.ListViewAsync(queueTaskRequest, cancellationToken);
        return Ok(queueTasks);
    }

    /// <summary>
    /// The request parameter has no binding attribute, so under ApiController this complex type is
    /// read from the JSON body.
    /// </summary>
    [HttpPost("cancel")]
    public async Task<ActionResult> CancelWorkItem(
        QueueTaskCancelRequest queueTaskCancelRequest,
        CancellationToken cancellationToken)
    {
        // Only TaskGuid is taken from the request, and the action answers 200 with no body after
        // the service call returns.
        await _queueTaskService.CancelWorkItemAsync(queueTaskCancelRequest.TaskGuid, cancellationToken);
        return Ok();
    }
}
