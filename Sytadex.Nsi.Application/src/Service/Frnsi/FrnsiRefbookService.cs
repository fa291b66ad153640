/*
 * Downloads a reference book passport from a remote service and stores it as a new
 * FrnsiRefbookEntity linked to a new RefbookEntity. It first checks the database for a stored
 * refbook with the requested code. It then sends a GET request through a client from the factory
 * and parses the JSON body. The oid, shortName and additionalOids values are mapped into the two
 * entities, which are saved in a single call.
 */
using System.Net.Http.Headers;
using System.Text.Json.Nodes;
using Sytadex.Nsi.Application.Service.NsiRosminzdrav;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto.Frnsi;
using Sytadex.Nsi.DAL;
using Microsoft.EntityFrameworkCore;

namespace Sytadex.Nsi.Application.Service.Frnsi;

/// <summary>
/// Сервис работы с справочниками
/// </summary>
public class FrnsiRefbookService : ListService
{

	private readonly NsiDbContext _context;
	private readonly NsiRosminzdravClientFactory _nsiRosminzdravClientFactory;

	/// <summary>
	/// конструктор.
	/// </summary>
	/// <param name="context">контекст бд.</param>
	public FrnsiRefbookService(NsiDbContext context , AutoMapper.IMapper mapper , NsiRosminzdravClientFactory nsiRosminzdravClientFactory) : base(mapper)
	{
		_context = context;
		_nsiRosminzdravClientFactory = nsiRosminzdravClientFactory;
	}

	/// <summary>
	/// Скачивает паспорт справочника
	/// </summary>
	/// <param name="frnsiRefbookDownloadRequest"></param>
	/// <exception cref="Exception"></exception>
	public async Task DownloadRefbookAsync(FrnsiRefbookDownloadRequest frnsiRefbookDownloadRequest)
	{

		// Throws before any HTTP call when a refbook with this code is already stored, so a
		// repeated request does no network work.
		if (await _context.FrnsiRefbooks.AnyAsync(x => x.Refbook.Code == frnsiRefbookDownloadRequest.Oid))
		{
			throw new Exception("Паспорт справочника уже загружен");
		}

		// The path is relative, so the factory's client must have a base address; the factory
		// token is sent as userKey.
		var requestUrl = $"passport?userKey={_nsiRosminzdravClientFactory.Token}&identifier={frnsiRefbookDownloadRequest.Oid}";

		var request = new HttpRequestMessage(HttpMethod.Get, requestUrl);


		var response = await _nsiRosminzdravClientFactory.CreateClient().SendAsync(request);

		var refbookPasportRaw = await response.Content.ReadAsStringAsync();

		var refbookPasport = JsonNode.Parse(refbookPasportRaw);

		var refbook = new RefbookEntity
		{
			Code = refbookPasport["oid"].GetValue<string>(),
			Name = refbookPasport["shortName"].GetValue<string>(),
			RefbookType = await _context.RefbookTypes.FirstOrDefaultAsync(x => x.Name == "nsi.rosminzdrav.ru")
		};

		// A missing additionalOids key gives an empty string rather than null.
		var frnsiRefbook = new FrnsiRefbookEntity
		{
			Refbook = refbook,
			Codes = refbookPasport["additionalOids"]?.GetValue<string>() ?? string.Empty
		};

		await _context.FrnsiRefbooks.AddAsync(frnsiRefbook);

		// One save inserts both rows, because the new refbook is reached through the Refbook
		// navigation.
		await _context.SaveChangesAsync();
	}
}
