using Sytadex.Nsi.Application.Service;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.ExportPackage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Application.Controllers;

/// <summary>
/// Управление пакетами экспорта
/// </summary>
[ApiController]
[Route("exportPackage")]
[ApiExplorerSettings(GroupName = "service")]
public class ExportPackageController : ControllerBase
{
    /// <summary>
    /// Only PreviewGenerate, Generate and DeleteById carry [Authorize]; ListView and Download have
    /// no authorization attribute of their own.
    /// </summary>
    private readonly ExportPackageService _exportPackageService;

    public ExportPackageController(
        ExportPackageService exportPackageService
    )
    {
        _exportPackageService = exportPackageService;
    }

    /// <summary>
    /// Получить список записей пакетов экспорта
    /// </summary>
    /// <param name="exportPackageRequest">Запрос на поиск пакетов экспорта</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns></returns>
    [HttpGet("view")]
    public async Task<ActionResult<PageList<ExportPackageView>>> ListView(
        [FromQuery] ExportPackageRequest exportPackageRequest,
        CancellationToken cancellationToken)
    {
        // The page is wrapped in Ok, so a successful call is always a 200 with the serialized
        // PageList.
        var result = await _exportPackageService.ListViewAsync(
            exportPackageRequest,
            cancellationToken);

        return Ok(result);
    }

    /// <summary>
    /// Предварительный генератор пакета экспорта
    /// </summary>
    /// <param name="exportPackageGeneratePreviewRequest">Запрос на предварительный просмотр данных для генерации пакета экспорта</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns></returns>
    [HttpPost("previewGenerate")]
    [Authorize]
    public async Task<ExportPackageGeneratePreview> PreviewGenerate(
        [FromBody] ExportPackageGeneratePreviewRequest exportPackageGeneratePreviewRequest,
        CancellationToken cancellationToken)
    {
        // The preview object is returned as is, and ASP.NET serializes it with a 200 status.
        var result = await _exportPackageService.PreviewGenerateAsync(
            exportPackageGeneratePreviewRequest,
            cancellationToken);

        return result;
    }

    /// <summary>
    /// Генератор пакета экспорта
    /// </summary>
    /// <param name="exportPackageGenerateRequest">Запрос на генерацию данных для генерации пакета экспорта</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns></returns>
    [HttpPost("generate")]
    [Authorize]
    public async Task<Guid> Generate(
        [FromBody] ExportPackageGenerateRequest exportPackageGenerateRequest,
        CancellationToken cancellationToken)
    {
        // Generate returns the Guid from the queueing call. This is a different kind of identifier
        // from the int exportPackageId that DeleteById takes.
        var result = await _exportPackageService.QueueGenerateAsync(
            exportPackageGenerateRequest,
            cancellationToken);

        return result;
    }

    /// <summary>
    /// Удаление данных пакета экспорта по идентификатору.
    /// </summary>
    /// <param name="exportPackageId">Идентификатор пакета экспорта</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns></returns>
    [HttpDelete("{exportPackageId:int}")]
    [Authorize]
    public async Task<ActionResult> DeleteById(int exportPackageId, CancellationToken cancellationToken)
    {
        // The :int constraint means a non-integer id finds no matching route and gets a 404 before
        // this method runs.
        await _exportPackageService.DeleteAsync(
            exportPackageId,
            cancellationToken);

        return Ok();
    }

    /// <summary>
    /// Скачивание пакета экспорта по идентификатору.
    /// </summary>
    /// <param name="exportPackageDownloadRequest">Запрос для скачивания пакета экспорта</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns></returns>
    [HttpPost("download")]
    public async Task<FileStreamResult> Download(
        ExportPackageDownloadRequest exportPackageDownloadRequest,
        CancellationToken cancellationToken)
    {
        // The parameter has no binding attribute. Because of [ApiController], this complex type is
        // read from the request body.
        var exportPackage = await _exportPackageService.DownloadAsync(
            exportPackageDownloadRequest,
            cancellationToken);

        // The octet-stream type and the file name ask the browser to save the file rather than
        // show it. FileStreamResult disposes the stream after the response has been written.
        var result = File(exportPackage.File, "application/octet-stream", exportPackage.FileName);

        return result;
    }
}
