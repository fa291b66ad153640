/*
 * Registers a federal refbook passport from the FFOMS portal in the local refbook table.
 * DownloadRefbookAsync rejects a code that is already stored. It then asks the "PortalNsiFfoms"
 * HTTP client for the refbook list filtered by that code. Finally it saves a new record named
 * after the first entry's fullName and linked to the refbook type named "nsi.ffoms.ru".
 */
using AutoMapper;

using Sytadex.Nsi.Domain;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto.Ffoms;
using Sytadex.Nsi.DAL;

using Microsoft.EntityFrameworkCore;

using System.Text.Json;
using System.Text.Json.Nodes;

namespace Sytadex.Nsi.Application.Service.Ffoms;

/// <summary>
/// Сервис фед. справочников из ФФОМС
/// </summary>
public class FfomsRefbookService : ListService
{
    private readonly NsiDbContext _context;
    private readonly IHttpClientFactory _httpClientFactory;

    public FfomsRefbookService(NsiDbContext context, IMapper mapper, IHttpClientFactory httpClientFactory) : base(mapper)
    {
        _context = context;
        _httpClientFactory = httpClientFactory;
    }

    /// <summary>
    /// Загрузить сведения о справочнике из ФФОМС
    /// </summary>
    public async Task DownloadRefbookAsync(FfomsRefbookDownloadRequest ffomsRefbookDownloadRequest)
    {
        // The duplicate check runs before any HTTP call, so a repeated code leaves the database
        // untouched and sends no request.
        if (await _context.Refbooks.AnyAsync(x => x.Code == ffomsRefbookDownloadRequest.Code)) throw new Exception("Паспорт справочника уже загружен");

        var requestUri = "data?pageId=refbookList&containerId=refbookList&filter.code=" + ffomsRefbookDownloadRequest.Code;
        var request = new HttpRequestMessage(HttpMethod.Get, requestUri);
        var response = await _httpClientFactory.CreateClient("PortalNsiFfoms").SendAsync(request);
        var responseStr = await response.Content.ReadAsStringAsync();

        // Only the first entry of "list" is used. An empty list makes this indexing throw, so
        // nothing is saved.
        var refbookPasport = JsonNode.Parse(responseStr)["list"].AsArray()[0];

        var refbook = new RefbookEntity()
        {
            Code = ffomsRefbookDownloadRequest.Code,
            Name = refbookPasport["fullName"].GetValue<string>(),
            RefbookType = await _context.RefbookTypes.FirstOrDefaultAsync(x => x.Name == "nsi.ffoms.ru")
        };

        await _context.Refbooks.AddAsync(refbook);
        await _context.SaveChangesAsync();
    }

}    
