/*
 * Imports one classifier passport from an external registry as a local refbook of type "esnsi".
 * DownloadRefbookAsync first rejects an id already stored, then sends a GET for classifiers/{id}
 * through the named HTTP client "NsiEsnsi". It parses the JSON reply, reads the classifier id and
 * name, and saves them as a new refbook.
 */
using AutoMapper;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto.Esnsi;
using Microsoft.EntityFrameworkCore;
using System.Net.Http;
using System.Text.Json.Nodes;

namespace Sytadex.Nsi.Application.Service.Esnsi;

public class EsnsiRefbookService : ListService
{
    private readonly NsiDbContext _context;
    private readonly IHttpClientFactory _httpClientFactory;
    public EsnsiRefbookService(IHttpClientFactory httpClientFactory, IMapper mapper, NsiDbContext context) : base(mapper)
    {
        _httpClientFactory = httpClientFactory;
        _context = context;
    }
    public async Task DownloadRefbookAsync(EsnsiRefbookDownloadRequest esnsiRefbookDownloadRequest)
    {
        // The catalogue counts as loaded when a refbook of type "esnsi" exists
        // whose code is "es_" plus the requested id, e.g. id 42 gives "es_42".
        bool existsRefbook = await _context.Refbooks.AnyAsync(x => x.Code == string.Format("es_{0}", esnsiRefbookDownloadRequest.Id.ToString()) && x.RefbookType.Name == "esnsi");
        if (existsRefbook)
            throw new Exception("Паспорт справочника уже загружен");

        string RELATIVE_URL_TEMPLATE = $@"classifiers/{esnsiRefbookDownloadRequest.Id}";
        var passportRequest = new HttpRequestMessage(HttpMethod.Get, RELATIVE_URL_TEMPLATE);
        // The request path is relative, so the "NsiEsnsi" client must supply a base address.
        var client=_httpClientFactory.CreateClient("NsiEsnsi");
        var passportResult= await client.SendAsync(passportRequest);
        var passportPayload =await passportResult.Content.ReadAsStringAsync();
        var passportJson = JsonNode.Parse(passportPayload);
        RefbookEntity refbook = new RefbookEntity()
        {
            Code = string.Format("es_{0}", passportJson["classifier"]["id"].GetValue<int>().ToString()),
            Name = passportJson["classifier"]["name"].GetValue<string>(),
            RefbookType = await _context.RefbookTypes.FirstOrDefaultAsync(x => x.Name == "esnsi")
        };
        await _context.Refbooks.AddAsync(refbook);
        await _context.SaveChangesAsync();
    }
}
