/*
 * Serves the protocol HTTP API under protocol. Paged listings, read, create, update, delete and
 * file upload go straight to ProtocolService, while YAML export reads the stored entity from
 * NsiDbContext itself and queued execution first repackages the multipart form. Both dependencies
 * arrive by constructor injection and are held in read-only fields. The class-level Authorize
 * attribute makes every action require an authenticated caller.
 */
using System.Text;
using Sytadex.Nsi.Application.Converters;
using Sytadex.Nsi.Application.Protocol.Values;
using Sytadex.Nsi.Application.Service.Protocol;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.Protocol;
using Sytadex.Nsi.DAL;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;

namespace Sytadex.Nsi.Application.Controllers;

/// <summary>
///     Контроллер протоколов
/// </summary>
[ApiController]
[Route("protocol")]
[ApiExplorerSettings(GroupName = "service")]
[Authorize]
public class ProtocolController : ControllerBase
{
    private readonly ProtocolService _protocolService;
    /// <summary>
    /// Used only by DownloadYaml, which skips the service and queries the Protocols set directly.
    /// </summary>
    private readonly NsiDbContext _context;

    public ProtocolController(ProtocolService protocolService, NsiDbContext context)
    {
        _protocolService = protocolService;
        _context = context;
    }

    [HttpGet("short")]
    public async Task<ActionResult<Dto.PageList<ProtocolShort>>> ListShort(
        [FromQuery] ProtocolRequest protocolRequest,
        CancellationToken cancellationToken)
    {
        var protocols = await _protocolService.ListShortAsync(protocolRequest, cancellationToken);
        return Ok(protocols);
    }

    [HttpGet("view")]
    public async Task<ActionResult<Dto.PageList<ProtocolView>>> ListView(
        [FromQuery] ProtocolRequest protocolRequest,
        CancellationToken cancellationToken)
    {
        var protocols = await _protocolService.ListViewAsync(protocolRequest, cancellationToken);
        return Ok(protocols);
    }

    /// <summary>
    /// Because of the int constraint, a non-numeric segment does not match this route at all.
    /// </summary>
    [HttpGet("{protocolId:int}")]
    public async Task<ActionResult<Dto.Protocol.Protocol>> GetById(int protocolId, CancellationToken cancellationToken)
    {
        var protocol = await _protocolService.GetByIdAsync(protocolId, cancellationToken);
        return Ok(protocol);
    }

    [HttpPost]
    public async Task<ActionResult<SaveResponse>> Post(
        [FromBody] ProtocolSave protocolSave,
        CancellationToken cancellationToken)
    {
        var saveResponse = await _protocolService.PostAsync(protocolSave, cancellationToken);
        // Answers 201 Created with the save response as the body; the route values carry the new
        // Id taken from that response.
        return CreatedAtAction(nameof(Post), new { id = saveResponse.Id }, saveResponse);
    }

    [HttpPut("{protocolId:int}")]
    public async Task<ActionResult<SaveResponse>> Put(int protocolId,
        [FromBody] ProtocolSave protocolSave,
        CancellationToken cancellationToken)
    {
        var saveResponse = await _protocolService.PutAsync(protocolId, protocolSave, cancellationToken);
        return Ok(saveResponse);
    }

    [HttpDelete("{protocolId:int}")]
    public async Task<ActionResult> DeleteById(int protocolId, CancellationToken cancellationToken)
    {
        await _protocolService.DeleteAsync(protocolId, cancellationToken);
        return Ok();
    }

    [HttpPost("upload")]
    public async Task<ActionResult> Upload(IFormFile file)
    {
        await _protocolService.UploadAsync(file);
        return Ok();
    }

    [HttpGet("{protocolId:int}/download")]
    [Produces("application/x-yaml")]
    public async Task<IActionResult> DownloadYaml(int protocolId, CancellationToken cancellationToken)
    {
        // Returns 404 when no row has this Id; otherwise the entity's Data column holds the
        // protocol as JSON.
        var entity = await _context.Protocols.FirstOrDefaultAsync(x => x.Id == protocolId, cancellationToken);
        if (entity == null)
            return NotFound();
        // The JSON is deserialized into the application's Protocol.Protocol model rather than the
        // Dto returned by GetById, and that object is what gets rendered as YAML.
        var protocol = System.Text.Json.JsonSerializer.Deserialize<Protocol.Protocol>(entity.Data);
        
        var serializer = new ProtocolYamlSerializer();
        var yamlContent = serializer.Serialize(protocol);
        
        // Spaces in the stored name become underscores, so "Lab import" gives "Lab_import.yaml"; a
        // null name falls back to "protocol.yaml".
        var fileName = (entity.Name?.Replace(" ", "_") ?? "protocol") + ".yaml";
        // The YAML text is encoded as UTF-8 and sent as a file download with the x-yaml content
        // type and the name built above.
        return File(Encoding.UTF8.GetBytes(yamlContent), "application/x-yaml", fileName);
    }

    [HttpPost("{protocolId:int}/queueExecute")]
    public async Task<ActionResult<Guid>> QueueExecute(int protocolId, 
        [FromForm] IFormCollection formCollection, 
        [FromForm] QueueProtocolExecuteRequest queueProtocolExecuteRequest, 
        CancellationToken cancellationToken)
    {
        // Every form field becomes a string-valued protocol input keyed by its field name; form
        // keys are already unique, so Add cannot collide in this loop.
        var inputStringValues = new Dictionary<string, ProtocolValueContextBase>();
        foreach (var kvp in formCollection)
        {
            inputStringValues.Add(kvp.Key, new StringValuesProtocolValueContext(kvp.Value));
        }

        // Files are keyed by their form field name, so two files sent under the same field name
        // make Add throw ArgumentException.
        var inputFiles = new Dictionary<string, FormFileOpenReadStream>();
        foreach (var file in formCollection.Files)
        {
            inputFiles.Add(file.Name, new FormFileOpenReadStream(file));
        }
        // The service result is returned as the body, and the action declares it as a Guid.
        var protocolExecuteQueue = await _protocolService.QueueExecuteAsync(
            protocolId, inputStringValues, inputFiles, queueProtocolExecuteRequest, cancellationToken);
        return Ok(protocolExecuteQueue);
    }
}
