using Sytadex.Nsi.Application.Service;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.ImportPackage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers;

/// <summary>
/// Управление пакетами импорта
/// </summary>
[ApiController]
[Route("importPackage")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class ImportPackageController : ControllerBase
{
    /// <summary>
    /// The class-level [Authorize] applies to every action, including the large chunk upload.
    /// </summary>
    private readonly ImportPackageService _importPackageService;

    public ImportPackageController(
        ImportPackageService importPackageService
    )
    {
        _importPackageService = importPackageService;
    }

    /// <summary>
    /// Получить список записей пакетов импорта
    /// </summary>
    /// <param name="importPackageRequest">Запрос на поиск пакетов импорта</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns></returns>
    [HttpGet("view")]
    public async Task<ActionResult<PageList<ImportPackageView>>> ListView(
        [FromQuery] ImportPackageRequest importPackageRequest,
        CancellationToken cancellationToken)
    {
        var result = await _importPackageService.ListViewAsync(
            importPackageRequest,
            cancellationToken);

        return Ok(result);
    }

    /// <summary>
    /// Загрузка чанка
    /// </summary>
    /// <param name="importPackageChunkDownloadRequest">Запрос на загрузку чанка файла пакета импорта</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns></returns>
    [HttpPost("chunkDownload")]
    [RequestSizeLimit(10L * 1024 * 1024 * 1024)]
    [RequestFormLimits(MultipartBodyLengthLimit = 10L * 1024 * 1024 * 1024)]
    public async Task<ActionResult> ChunkDownload(
        [FromForm] ImportPackageChunkDownloadRequest importPackageChunkDownloadRequest,
        CancellationToken cancellationToken)
    {
        // Both limits are 10L * 1024 * 1024 * 1024 = 10,737,418,240 bytes (10 GiB). The L suffix
        // keeps the product in long, because in int it would exceed 2,147,483,647.
        // RequestSizeLimit caps the whole body and MultipartBodyLengthLimit caps form parsing.
        // Because the request is bound [FromForm], both limits must be raised together.
        await _importPackageService.ChunkDownloadAsync(
            importPackageChunkDownloadRequest,
            cancellationToken);

        return Ok();
    }

    /// <summary>
    /// Поставить в очередь загрузку пакета импорта
    /// </summary>
    /// <param name="importPackageDownloadRequest">Запрос на загрузку файла пакета импорта</param>
    /// <returns></returns>
    [HttpPost("queueDownload")]
    public async Task<Guid> Download(ImportPackageDownloadRequest importPackageDownloadRequest)
    {
        // No CancellationToken is passed, so an aborted request does not cancel the queueing.
        // Under [ApiController], the parameter is read from the body.
        var result = await _importPackageService.QueueDownloadAsync(
            importPackageDownloadRequest);

        return result;
    }

    /// <summary>
    /// Удаление данных пакета импорта по идентификатору.
    /// </summary>
    /// <param name="importPackageId">Идентификатор пакета импорта</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns></returns>
    [HttpDelete("{importPackageId:int}")]
    public async Task<ActionResult> DeleteById(int importPackageId, CancellationToken cancellationToken)
    {
        // Returns 200 with an empty body after the service call completes.
        await _importPackageService.DeleteAsync(
            importPackageId,
            cancellationToken);

        return Ok();
    }
}
