/*
 * Fetches one page of classifiers, sorted by name, from the service behind the "NsiEsnsi" HTTP
 * client and flags those that already have a local refbook. ClassifiersAsync maps each JSON item
 * to an id and a name and derives the local refbook code "es_" plus the id. It then looks all
 * those codes up in one database query limited to refbooks of type "esnsi". Nothing is written to
 * the database.
 */
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Nodes;
using Sytadex.Nsi.Dto.NsiEsnsi;
using Sytadex.Nsi.DAL;
using Microsoft.EntityFrameworkCore;

namespace Sytadex.Nsi.Application.Service.NsiEsnsi
{
    public class NsiEsnsiService
    {
        private readonly NsiDbContext _context;
        private readonly IHttpClientFactory _httpClientFactory;
        public NsiEsnsiService(IHttpClientFactory httpClientFactory, NsiDbContext context)
        {
            _httpClientFactory = httpClientFactory;
            _context = context;
        }
        public async Task<NsiEsnsiClassifiersResponse> ClassifiersAsync(NsiEsnsiClassifiersRequest nsiEsnsiClassifiersRequest,
            CancellationToken cancellationToken)
        {
            // Page size and page number are inserted unescaped, while the optional search text is
            // escaped. A null, empty or whitespace query is left out entirely.
            var url = $"classifiers?pageSize={nsiEsnsiClassifiersRequest.PageSize}&pageNumber={nsiEsnsiClassifiersRequest.PageNumber}&sortField=name&sortType=asc";
            if (!string.IsNullOrWhiteSpace(nsiEsnsiClassifiersRequest.Query))
            {
                url += "&query=" + Uri.EscapeDataString(nsiEsnsiClassifiersRequest.Query);
            }
            var httpClient = _httpClientFactory.CreateClient("NsiEsnsi");
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            var response = await httpClient.SendAsync(request, cancellationToken);
            // A response without classifiers or total makes the lookups below throw, whatever the
            // status code.
            var json = JsonNode.Parse(await response.Content.ReadAsStringAsync(cancellationToken));
            var items = json["classifiers"].AsArray();

            var frnsiNsiEsnsiClassifiersResponse = new NsiEsnsiClassifiersResponse();

            frnsiNsiEsnsiClassifiersResponse.TotalCount = json["total"].GetValue<int>();
            frnsiNsiEsnsiClassifiersResponse.Items = new List<NsiEsnsiClassifiersItemResponse>();

            foreach (var item in items)
            {
                frnsiNsiEsnsiClassifiersResponse.Items
                    .Add(new NsiEsnsiClassifiersItemResponse()
                    {
                        Id = item!["id"]!.GetValue<int>(),
                        Name = item!["name"]!.GetValue<string>(),
                    });
            }

            // Local codes follow the pattern es_{id}, so classifier 42 is looked up as es_42.
            var refbookCodes = frnsiNsiEsnsiClassifiersResponse.Items
                .Select(x => $"es_{x.Id}").ToList();
            var refbooks = await _context.Refbooks
                .Where(x => refbookCodes.Contains(x.Code) && x.RefbookType.Name == "esnsi")
                .ToListAsync(cancellationToken);
            foreach (var item in frnsiNsiEsnsiClassifiersResponse.Items)
            {
                // Matching is repeated in memory against the fetched rows, and items with no such
                // row keep their initial IsLoaded value.
                if (refbooks.Any(x => x.Code == $"es_{item.Id}"))
                {
                    item.IsLoaded = true;
                }
            }

            return frnsiNsiEsnsiClassifiersResponse;
        }
    }
}
