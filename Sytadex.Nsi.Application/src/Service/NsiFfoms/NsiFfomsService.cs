/*
 * Queries the service behind the "NsiFfoms" HTTP client and marks which of its dictionaries and
 * dictionary versions are already present locally. SearchDictionaryAsync reads only the first
 * federal package in the response, copies its dictionary codes and names, and flags the codes that
 * exist as refbook codes. VersionsAsync fetches one page of versions for a dictionary identifier
 * and turns each "major.minor" string into a numeric key. It lets the database filter that
 * refbook's stored versions by the same key and then flags the matches. Both methods only read the
 * database context.
 */
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Nodes;
using Sytadex.Nsi.Dto.NsiFfoms;
using Sytadex.Nsi.DAL;
using Microsoft.EntityFrameworkCore;

namespace Sytadex.Nsi.Application.Service.NsiFfoms
{
    public class NsiFfomsService
    {
        private NsiDbContext _context;
        private readonly IHttpClientFactory _httpClientFactory;
        public NsiFfomsService(IHttpClientFactory httpClientFactory, NsiDbContext context)
        {
            _httpClientFactory = httpClientFactory;
            _context = context;
        }

        public async Task<NsiFfomsFedPackDictionaryVersionResponse> SearchDictionaryAsync(CancellationToken cancellationToken)
        {
            var url = "fedPackDictionaryVersions";
            var httpClient = _httpClientFactory.CreateClient("NsiFfoms");
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            var response = await httpClient.SendAsync(request, cancellationToken);
            // Only the first element of fedPackDictionaryVersions is read; an empty array throws
            // on json[0], and any further packs are ignored.
            var json = JsonNode.Parse(await response.Content.ReadAsStringAsync(cancellationToken))["fedPackDictionaryVersions"].AsArray();
            var versions = json[0]["dictionaryVersions"].AsArray();

            var frnsiSearchDictionaryResponse = new NsiFfomsFedPackDictionaryVersionResponse();

            frnsiSearchDictionaryResponse.FedPackDictionaryVersions = new List<FfomsFedPackDictionaryVersionFedPackDictionaryVersionResponse>();

            // The response holds exactly one package entry, which is filled in after it has been
            // added to the list.
            var ffomsFedPackDictionaryVersionFedPackDictionaryVersionResponse = new FfomsFedPackDictionaryVersionFedPackDictionaryVersionResponse();

            frnsiSearchDictionaryResponse.FedPackDictionaryVersions.Add(ffomsFedPackDictionaryVersionFedPackDictionaryVersionResponse);

            ffomsFedPackDictionaryVersionFedPackDictionaryVersionResponse.FedPackId = json[0]["fedPackId"].GetValue<int>();
            ffomsFedPackDictionaryVersionFedPackDictionaryVersionResponse.DictionaryVersions = new List<FfomsFedPackDictionaryVersionFedPackDictionaryVersionItemResponse>();

            foreach (var version in versions)
            {
                ffomsFedPackDictionaryVersionFedPackDictionaryVersionResponse.DictionaryVersions
                    .Add(new FfomsFedPackDictionaryVersionFedPackDictionaryVersionItemResponse()
                    {
                        Code = version!["code"]!.GetValue<string>(),
                        Name = version!["name"]!.GetValue<string>(),
                    });
            }

            // Codes are compared with Refbook.Code directly, with no refbook type filter, so a
            // refbook of any type with the same code counts as loaded.
            var refbookCodes = ffomsFedPackDictionaryVersionFedPackDictionaryVersionResponse.DictionaryVersions
                .Select(x => x.Code).ToList();
            var refbooks = await _context.Refbooks
                .Where(x => refbookCodes.Contains(x.Code))
                .ToListAsync(cancellationToken);
            foreach (var item in ffomsFedPackDictionaryVersionFedPackDictionaryVersionResponse.DictionaryVersions)
            {
                if (refbooks.Any(x => x.Code == item.Code))
                {
                    item.IsLoaded = true;
                }
            }

            return frnsiSearchDictionaryResponse;
        }

        public async Task<NsiFfomsVersionResponse> VersionsAsync(NsiFfomsVersionRequest ffomsVersionRequest,
            CancellationToken cancellationToken = default)
        {
            var url = "versions";
            // The identifier is appended without escaping, and the same value later selects the
            // local refbook by code.
            url += "?identifier=" + ffomsVersionRequest.Identifier;
            url += $"&page={ffomsVersionRequest.PageNumber}";
            url += $"&size={ffomsVersionRequest.PageSize}";
            var httpClient = _httpClientFactory.CreateClient("NsiFfoms");
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            var response = await httpClient.SendAsync(request, cancellationToken);
            var json = JsonNode.Parse(await response.Content.ReadAsStringAsync(cancellationToken));
            var items = json["list"].AsArray();

            var ffomsVersionResponse = new NsiFfomsVersionResponse();

            ffomsVersionResponse.Total = json["total"].GetValue<int>();
            ffomsVersionResponse.List = new List<NsiFfomsVersionItemResponse>();

            foreach (var version in items)
            {
                ffomsVersionResponse.List
                    .Add(new NsiFfomsVersionItemResponse()
                    {
                        Version = version!["version"]!.GetValue<string>()
                    });
            }

            // Each version becomes major * 100000 + minor, so "3.17" gives 300017. A version
            // without a dot throws, and keys stay distinct only while the minor part is below
            // 100000.
            var refbookVersions = ffomsVersionResponse.List.Select(x => x.Version)
                .Select(x => long.Parse(x.Split(".")[0]) * 100000L + int.Parse(x.Split(".")[1])).ToList();
            // The same key expression is written into the query, so only stored versions of this
            // refbook whose key appears on the current page are fetched.
            var refbooks = await _context.RefbookVersions
                .Where(x => x.Refbook.Code == ffomsVersionRequest.Identifier &&
                            refbookVersions.Contains(x.Major * 100000L + x.Minor))
                .ToListAsync(cancellationToken);
            foreach (var item in ffomsVersionResponse.List)
            {
                // The final match rebuilds the stored numbers as "major.minor" text and compares
                // that text with the remote version string.
                if (refbooks.Any(x => $"{x.Major}.{x.Minor}" == item.Version))
                {
                    item.IsLoaded = true;
                }
            }

            return ffomsVersionResponse;
        }
    }
}
