using Sytadex.Nsi.Application.Service;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.ExportPackage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers;

/// <summary>
/// Управление группами пакетов экспорта
/// </summary>
[ApiController]
[Route("exportPackageGroup")]
[ApiExplorerSettings(GroupName = "service")]
public class ExportPackageGroupController : ControllerBase
{
    /// <summary>
    /// Only Post, Put and DeleteById carry [Authorize]. ListView and GetById have no authorization
    /// attribute of their own.
    /// </summary>
    private readonly ExportPackageGroupService _exportPackageGroupService;

    public ExportPackageGroupController(
        ExportPackageGroupService exportPackageGroupService
    )
    {
        _exportPackageGroupService = exportPackageGroupService;
    }

    /// <summary>
    /// Получить список записей группы пакетов экспорта
    /// </summary>
    /// <param name="exportPackageGroupRequest">Запрос на поиск группы пакетов экспорта</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns></returns>
    [HttpGet("view")]
    public async Task<ActionResult<PageList<ExportPackageGroupView>>> ListView(
        [FromQuery] ExportPackageGroupRequest exportPackageGroupRequest,
        CancellationToken cancellationToken)
    {
        // The paged list is wrapped in Ok, so success is always a 200 with the serialized
        // PageList.
        var result = await _exportPackageGroupService.ListViewAsync(
            exportPackageGroupRequest,
            cancellationToken);

        return Ok(result);
    }

    /// <summary>
    /// Получить данные группы пакетов экспорта по идентификатору.
    /// </summary>
    /// <param name="exportPackageGroupId">Идентификатор группы пакетов экспорта</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns></returns>
    [HttpGet("{exportPackageGroupId:int}")]
    public async Task<ActionResult<ExportPackageGroup>> GetById(int exportPackageGroupId, CancellationToken cancellationToken)
    {
        // Whatever the service returns is wrapped in Ok. Any not-found handling has to come from
        // the service, because this action does no check itself.
        var result = await _exportPackageGroupService.GetByIdAsync(
            exportPackageGroupId,
            cancellationToken);

        return Ok(result);
    }

    /// <summary>
    /// Добавление данных группы пакетов экспорта в хранилище.
    /// </summary>
    /// <param name="exportPackageGroup">Данные группы пакетов экспорта</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns></returns>
    [HttpPost]
    [Authorize]
    public async Task<SaveResponse> Post([FromBody] ExportPackageGroupSave exportPackageGroup, CancellationToken cancellationToken)
    {
        // The SaveResponse from the service is returned as the body, with a 200 status.
        var result = await _exportPackageGroupService.PostAsync(
            exportPackageGroup,
            cancellationToken);

        return result;
    }

    /// <summary>
    /// Изменение данных группы пакетов экспорта по идентификатору.
    /// </summary>
    /// <param name="exportPackageGroupId">Идентификатор группы пакетов экспорта</param>
    /// <param name="exportPackageGroup">Данные группы пакетов экспорта</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns></returns>
    [HttpPut("{exportPackageGroupId:int}")]
    [Authorize]
    public async Task<SaveResponse> Put(int exportPackageGroupId, [FromBody]ExportPackageGroupSave exportPackageGroup,
        CancellationToken cancellationToken)
    {
        // The route id and the body are passed to the service separately. Nothing in this action
        // compares them with each other.
        var result = await _exportPackageGroupService.PutAsync(
            exportPackageGroupId,
            exportPackageGroup,
            cancellationToken);

        return result;
    }

    /// <summary>
    /// Удаление данных группы пакетов экспорта по идентификатору.
    /// </summary>
    /// <param name="exportPackageGroupId">Идентификатор группы пакетов экспорта</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns></returns>
    [HttpDelete("{exportPackageGroupId:int}")]
    [Authorize]
    public async Task<ActionResult> DeleteById(int exportPackageGroupId, CancellationToken cancellationToken)
    {
        // A successful delete answers 200 with an empty body, not 204. Callers that check for 204
        // will not see it.
        await _exportPackageGroupService.DeleteAsync(
            exportPackageGroupId,
            cancellationToken);

        return Ok();
    }
}
