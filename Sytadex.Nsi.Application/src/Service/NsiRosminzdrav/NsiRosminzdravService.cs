/*
 * Queries a remote reference-data API through the named HttpClient from
 * NsiRosminzdravClientFactory and flags each returned entry that the local NsiDbContext already
 * holds. Both methods follow the same path: build a relative GET URI carrying the factory's Token
 * as userKey plus the paging fields, send it, parse the JSON body's total and list, then run one
 * database query over all returned keys and set IsLoaded on matches. SearchDictionaryAsync keys on
 * dictionary oids against refbook codes, while VersionsAsync keys on Major.Minor version text
 * within one refbook. The relative URI needs a base address on the named client.
 */
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Dto.NsiRosminzdrav;
using Microsoft.EntityFrameworkCore;
using System.Text.Json.Nodes;

namespace Sytadex.Nsi.Application.Service.NsiRosminzdrav
{
    /// <summary>
    /// Service class for interacting with the NsiRosminzdrav API.
    /// </summary>
    public class NsiRosminzdravService
    {
        private readonly NsiDbContext _context;
        /// <summary>
        /// Supplies both the userKey token and the HttpClient; Token is read on every call, so a
        /// later change to the factory's Token applies to later requests.
        /// </summary>
        private readonly NsiRosminzdravClientFactory _nsiRosminzdravClientFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="NsiRosminzdravService"/> class.
        /// </summary>
        /// <param name="context">The NsiDbContext.</param>
        /// <param name="nsiRosminzdravClientFactory">The factory for creating NsiRosminzdrav HttpClient instances.</param>
        public NsiRosminzdravService(NsiDbContext context, NsiRosminzdravClientFactory nsiRosminzdravClientFactory)
        {
            _context = context;
            _nsiRosminzdravClientFactory = nsiRosminzdravClientFactory;
        }

        /// <summary>
        /// Поиск в федеральном справочнике
        /// </summary>
        /// <param name="frnsiSearchDictionaryRequest">The request object containing search parameters.</param>
        /// <param name="cancellationToken">allows task cancellation</param>
        /// <returns>The response containing the search results.</returns>
        public async Task<NsiRosminzdravSearchDictionaryResponse> SearchDictionaryAsync(NsiRosminzdravSearchDictionaryRequest frnsiSearchDictionaryRequest, CancellationToken cancellationToken)
        {
            var requestUri = "searchDictionary?userKey=" + _nsiRosminzdravClientFactory.Token;
            requestUri += $"&size={frnsiSearchDictionaryRequest.PageSize}";
            requestUri += $"&page={frnsiSearchDictionaryRequest.PageNumber}";

            // Identifier and Name are optional filters, appended only when they hold
            // non-whitespace text; PageSize and PageNumber are always sent.
            if (!string.IsNullOrWhiteSpace(frnsiSearchDictionaryRequest.Identifier))
            {
                requestUri += "&identifier=" + frnsiSearchDictionaryRequest.Identifier;
            }

            if (!string.IsNullOrWhiteSpace(frnsiSearchDictionaryRequest.Name))
            {
                requestUri += "&name=" + frnsiSearchDictionaryRequest.Name;
            }

            var httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, requestUri);

            var httpClient = _nsiRosminzdravClientFactory.CreateClient();
            var httpResponseMessage = await httpClient.SendAsync(httpRequestMessage, cancellationToken);

            var contentString = await httpResponseMessage.Content.ReadAsStringAsync(cancellationToken);

            // The body must be a JSON object with a numeric total and a list array; if either key
            // is absent, the indexer returns null and the next access throws, so a non-JSON or
            // error body ends the call with an exception.
            var json = JsonNode.Parse(contentString);

            var frnsiSearchDictionaryResponse = new NsiRosminzdravSearchDictionaryResponse();
            frnsiSearchDictionaryResponse.Items = new List<NsiRosminzdravSearchDictionaryItemResponse>();
            frnsiSearchDictionaryResponse.TotalCount = json["total"].GetValue<int>();

            foreach (var node in json["list"].AsArray())
            {
                frnsiSearchDictionaryResponse.Items.Add(new NsiRosminzdravSearchDictionaryItemResponse
                {
                    Oid = node["oid"].GetValue<string>(),
                    ShortName = node["shortName"].GetValue<string>(),
                });
            }

            // One query loads every stored refbook whose code is among this page's oids, with
            // Refbook included so the loop below can compare codes in memory; items without a
            // match keep IsLoaded unset.
            var refbookOids = frnsiSearchDictionaryResponse.Items.Select(x => x.Oid).ToList();
            var refbooks = await _context.FrnsiRefbooks.Include(x => x.Refbook).Where(x => refbookOids.Contains(x.Refbook.Code)).ToListAsync(cancellationToken);
            foreach (var item in frnsiSearchDictionaryResponse.Items)
            {
                if (refbooks.Any(x => x.Refbook?.Code == item.Oid))
                {
                    item.IsLoaded = true;
                    continue;
                }
            }

            return frnsiSearchDictionaryResponse;
        }

        /// <summary>
        /// Versions
        /// </summary>
        /// <param name="frnsiVersionsRequest">The request object containing version parameters.</param>
        /// <param name="cancellationToken">allows task cancellation</param>
        /// <returns>The response containing the version results.</returns>
        public async Task<NsiRosminzdravVersionResponse> VersionsAsync(NsiRosminzdravVersionsRequest frnsiVersionsRequest, CancellationToken cancellationToken = default)
        {
            var requestUri = "versions?userKey=" + _nsiRosminzdravClientFactory.Token;
            requestUri += $"&size={frnsiVersionsRequest.PageSize}";
            requestUri += $"&page={frnsiVersionsRequest.PageNumber}";
            // Unlike the search, identifier is always appended, even when empty, and the same
            // value restricts the local version query below to one refbook.
            requestUri += "&identifier=" + frnsiVersionsRequest.Identifier;

            var httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, requestUri);

            var httpClient = _nsiRosminzdravClientFactory.CreateClient();
            var httpResponseMessage = await httpClient.SendAsync(httpRequestMessage, cancellationToken);

            var contentString = await httpResponseMessage.Content.ReadAsStringAsync(cancellationToken);

            var json = JsonNode.Parse(contentString);

            var frnsiVersionsResponse = new NsiRosminzdravVersionResponse();
            frnsiVersionsResponse.Items = new List<NsiRosminzdravVersionItemResponse>();
            frnsiVersionsResponse.TotalCount = json["total"].GetValue<int>();

            foreach (var node in json["list"].AsArray())
            {
                frnsiVersionsResponse.Items.Add(new NsiRosminzdravVersionItemResponse
                {
                    Version = node["version"].GetValue<string>(),
                });

            }

            // Each version text becomes the numeric key Major * 100000 + Minor from its first two
            // dot-separated parts, e.g. 3.12 gives 300012, the same expression the database query
            // builds from its Major and Minor columns; text without a dot or with non-numeric
            // parts makes Parse throw.
            var refbookVersions = frnsiVersionsResponse.Items.Select(x => x.Version).Select(x => long.Parse(x.Split(".")[0]) * 100000L + int.Parse(x.Split(".")[1])).ToList();
            var refbookVersionsData = await _context.RefbookVersions.Where(x => x.Refbook.Code == frnsiVersionsRequest.Identifier && refbookVersions.Contains(x.Major * 100000L + x.Minor)).ToListAsync(cancellationToken);

            foreach (var item in frnsiVersionsResponse.Items)
            {
                // The numeric key only narrows the query; IsLoaded is decided by comparing text,
                // so a stored 3.12 marks an item only if its version text is exactly 3.12.
                if (refbookVersionsData.Any(x => $"{x.Major}.{x.Minor}" == item.Version))
                {
                    item.IsLoaded = true;
                    continue;
                }
            }

            return frnsiVersionsResponse;
        }
    }
}
