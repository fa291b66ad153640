/*
 * Exposes bids on nomenclature blocks as a REST controller under "nomenclatureBid". It covers
 * paged search, read, create, update and delete, a registration certificate file attached to a
 * bid, and the steps that move a bid through handling: send, reject, handle by region or by Esklp
 * nomenclature, and cancel. Every action passes its route id, bound body and cancellation token to
 * the injected NomenclatureBidService and returns that result unchanged. The controller itself
 * checks nothing beyond model binding.
 */
using System.Net.Mime;
using Sytadex.Nsi.Api.Model.Dto.NomenclatureBid;
using Sytadex.Nsi.Api.Model.Request;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Api.Service;
using Microsoft.AspNetCore.Mvc;


namespace Sytadex.Nsi.Api.Controllers;

/// <summary>
/// Заявки по блокам номенклатуры
/// </summary>
[ApiController]
[Route("nomenclatureBid")]
public class NomenclatureBidController : ControllerBase
{
    /// <summary>
    /// Injected through the constructor by dependency injection; it is the only state the
    /// controller holds.
    /// </summary>
    private readonly NomenclatureBidService nomenclatureBidService;

    /// <summary>
    /// конструктор
    /// </summary>
    public NomenclatureBidController(NomenclatureBidService nomenclatureBidService)
    {
        this.nomenclatureBidService = nomenclatureBidService;
    }

    /// <summary>
    /// Получение записей 'Заявка по блоку номенклатуры' по параметрам
    /// </summary>
    [HttpGet, ApiExplorerSettings(GroupName = "public,service")]
    public async Task<PageList<NomenclatureBidShort>> GetNomenclatureBids([FromQuery] NomenclatureBidRequest nomenclatureBidRequest,
        CancellationToken cancellationToken)
    {
        // FromQuery fills NomenclatureBidRequest from query string values, and the page from the
        // service is returned as it is.
        var nomenclatureBids = await nomenclatureBidService.GetNomenclatureBids(nomenclatureBidRequest, cancellationToken);

        return nomenclatureBids;
    }

    /// <summary>
    /// Получение 'Заявка по блоку номенклатуры' по id
    /// </summary>
    [HttpGet("{id}"), ApiExplorerSettings(GroupName = "public,service")]
    public async Task<NomenclatureBid> GetById(int id, CancellationToken cancellationToken)
    {
        // The {id} segment has no route constraint, so model binding does the conversion; with
        // ApiController, a value that is not an int fails validation and gets a 400 before this
        // runs.
        var nomenclatureBidRequest = await nomenclatureBidService.GetById(id, cancellationToken);

        return nomenclatureBidRequest;
    }

    /// <summary>
    /// Создание 'Заявка по блоку номенклатуры'
    /// </summary>
    [HttpPost, ApiExplorerSettings(GroupName = "service")]
    public async Task<SaveResponse> Create([FromBody] NomenclatureBidSave nomenclatureBidSave, CancellationToken cancellationToken)
    {
        // The SaveResponse from the service is returned directly and serialized as the 200
        // response body.
        var nomenclatureBidRequest = await nomenclatureBidService.Create(nomenclatureBidSave, cancellationToken);

        return nomenclatureBidRequest;
    }

    /// <summary>
    /// Обновление 'Заявка по блоку номенклатуры'
    /// </summary>
    [HttpPut("{id}"), ApiExplorerSettings(GroupName = "service")]
    public async Task<SaveResponse> Update(int id, [FromBody] NomenclatureBidSave nomenclatureBidSave, CancellationToken cancellationToken)
    {
        // The id comes from the route, not from the body, so the route decides which record the
        // service updates.
        var nomenclatureBidRequest = await nomenclatureBidService.Update(id, nomenclatureBidSave, cancellationToken);

        return nomenclatureBidRequest;
    }

    /// <summary>
    /// Удаление 'Заявка по блоку номенклатуры' по id
    /// </summary>
    [HttpDelete("{id}"), ApiExplorerSettings(GroupName = "service")]
    public async Task DeleteById(int id, CancellationToken cancellationToken)
    {
        // The action returns a Task with no value, so a successful call answers 200 with an empty
        // body.
        await nomenclatureBidService.DeleteById(id, cancellationToken);
    }
    
    /// <summary>
    /// получение регистрационного удоставоерния
    /// </summary>
    [HttpGet("{id}/registrationCertificateFile"), ApiExplorerSettings(GroupName = "public,service")]
    public async Task<ActionResult> GetRegistrationCertificateFile(int id, CancellationToken cancellationToken)
    {
        // The service returns the file content as a stream together with its name, unpacked here
        // from a tuple.
        var (memoryStream, fileName)  = await nomenclatureBidService.GetRegistrationCertificateFile(id, cancellationToken);

        // FileStreamResult writes the stream to the response and disposes it afterwards, and
        // FileDownloadName sends it as an attachment under that name. The content type is fixed to
        // text/plain.
        return new FileStreamResult(memoryStream, MediaTypeNames.Text.Plain) { FileDownloadName = fileName };
    }
    
    /// <summary>
    /// Сохранение регистрационного удоставоерния 
    /// </summary>
    [HttpPut("{id}/registrationCertificateFile"), ApiExplorerSettings(GroupName = "service")]
    public async Task UpdateRegistrationCertificateFile(int id, IFormFile? regCert, CancellationToken cancellationToken)
    {
        // regCert is bound from a multipart form field of that name; it is nullable, so a request
        // without the file still reaches the service, with null.
        await nomenclatureBidService.UpdateRegistrationCertificateFile(id, regCert, cancellationToken);
    }
    
    /// <summary>
    /// Удаление регистрационного удоставоерния 
    /// </summary>
    [HttpDelete("{id}/registrationCertificateFile"), ApiExplorerSettings(GroupName = "service")]
    public async Task DeleteRegistrationCertificateFile(int id, CancellationToken cancellationToken)
    {
        await nomenclatureBidService.DeleteRegistrationCertificateFile(id, cancellationToken);
    }

    /// <summary>
    /// Отправка на обработку
    /// </summary>
    [HttpPost("{id}/sendToHandle"), ApiExplorerSettings(GroupName = "service")]
    public async Task SendToHandle(int id, CancellationToken cancellationToken)
    {
        // The handling actions below are separate POST requests on the same id, and the controller
        // enforces no order among send, reject, handle and cancel.
        await nomenclatureBidService.SendToHandle(id, cancellationToken);
    }

    /// <summary>
    /// Отклонение
    /// </summary>
    [HttpPost("{id}/reject"), ApiExplorerSettings(GroupName = "service")]
    public async Task Reject(int id, NomenclatureBidReject nomenclatureBidReject,  CancellationToken cancellationToken)
    {
        // Under ApiController, the complex NomenclatureBidReject parameter is taken from the
        // request body even without FromBody.
        await nomenclatureBidService.Reject(id, nomenclatureBidReject, cancellationToken);
    }

    /// <summary>
    /// Обработка заявки по блоку номенклатуры по региону
    /// </summary>
    [HttpPost("{id}/handleRegionNomenclature"), ApiExplorerSettings(GroupName = "service")]
    public async Task HandleRegionNomenclature(int id,
        [FromBody] CounterpartyBidHandleRegionNomenclature nomenclatureBidHandleRegionNomenclature, 
        CancellationToken cancellationToken)
    {
        // The body binds as CounterpartyBidHandleRegionNomenclature, while the Esklp action binds
        // NomenclatureBidHandleEsklpNomenclature, so each action expects its own JSON shape.
        await nomenclatureBidService.HandleRegionNomenclature(id, nomenclatureBidHandleRegionNomenclature, cancellationToken);
    }
    
    /// <summary>
    /// Обработка заявки по блоку номенклатуры по эсклп
    /// </summary>
    [HttpPost("{id}/handleEsklpNomenclature"), ApiExplorerSettings(GroupName = "service")]
    public async Task HandleEsklpNomenclature(int id,
        [FromBody] NomenclatureBidHandleEsklpNomenclature nomenclatureBidHandleEsklpNomenclature, 
        CancellationToken cancellationToken)
    {
        await nomenclatureBidService.HandleEsklpNomenclature(id, nomenclatureBidHandleEsklpNomenclature, cancellationToken);
    }

    /// <summary>
    /// Отменить обработку
    /// </summary>
    [HttpPost("{id}/cancelHandle"), ApiExplorerSettings(GroupName = "service")]
    public async Task CancelHandle(int id, CancellationToken cancellationToken)
    {
        // Takes no body; the route id alone selects the bid passed to the service.
        await nomenclatureBidService.CancelHandle(id, cancellationToken);
    }
}
