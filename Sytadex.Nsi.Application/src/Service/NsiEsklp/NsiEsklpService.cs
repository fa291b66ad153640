/*
 * Lists the fully active XML export files offered by the service behind the "NsiEsklp" HTTP client
 * and marks which of them already exist as stored versions of the esklp_group refbook. FilesAsync
 * builds the query and parses one JSON page. It derives a "major.minor" version string for each
 * file from its schema version and file name. It then turns each version into a numeric key and
 * compares those keys with keys built from the database's RefbookVersions rows. The database
 * context is only read.
 */
using System.Formats.Tar;
using System.IO.Compression;
using System.Net.Http.Json;
using System.Numerics;
using System.Text.Json;
using System.Text.Json.Nodes;
using Sytadex.Nsi.Dto.NsiEsklp;
using Sytadex.Nsi.DAL;
using Microsoft.EntityFrameworkCore;

namespace Sytadex.Nsi.Application.Service.NsiEsklp
{
    public class NsiEsklpService
    {
        private NsiDbContext _context;
        private readonly IHttpClientFactory _httpClientFactory;
        public NsiEsklpService(IHttpClientFactory httpClientFactory, NsiDbContext context)
        {
            _httpClientFactory = httpClientFactory;
            _context = context;
        }

        public async Task<NsiEsklpFileResponse> FilesAsync(NsiEsklpFileRequest nsiEsklpFileRequest,
            CancellationToken cancellationToken = default)
        {
            // Relative path, so HttpClient resolves it against the named client's base address and
            // fails if that client has none.
            var url = $"esklp";
            var httpClient = _httpClientFactory.CreateClient("NsiEsklp");
            var queryParams = new List<string>
            {
                "exportType=fullActive",
                "exportFormat=XML",
            };
            // Paging parameters are sent only when set; otherwise the query carries just the two
            // fixed export filters.
            if (nsiEsklpFileRequest.Page.HasValue)
            {
                queryParams.Add($"page={nsiEsklpFileRequest.Page}");
            }

            if (nsiEsklpFileRequest.PerPage.HasValue)
            {
                queryParams.Add($"per_page={nsiEsklpFileRequest.PerPage}");
            }
            var request = new HttpRequestMessage(HttpMethod.Get, url + "?" + string.Join("&", queryParams));
            var response = await httpClient.SendAsync(request, cancellationToken);
            // The body is parsed without looking at the status code, so a body lacking results or
            // countTotal throws here instead of producing an empty page.
            var json = JsonNode.Parse(await response.Content.ReadAsStringAsync(cancellationToken));
            var items = json["results"].AsArray();

            var nsiEsklpFileResponse = new NsiEsklpFileResponse();

            nsiEsklpFileResponse.TotalCount = json["countTotal"].GetValue<int>();
            nsiEsklpFileResponse.Items = new List<NsiEsklpFileItemResponse>();

            foreach (var item in items)
            {
                var v = item!["fileKeyValueAttributes"]!["schemaVersion"]!.GetValue<string>();
                // The schema version's first part, right-padded to two characters, is joined to
                // its second part, left-padded to two: "12.1" gives "12" + "01" = 1201. A version
                // without a dot throws.
                var major = int.Parse(v.Split(".")[0].PadRight(2, '0') + v.Split(".")[1].PadLeft(2, '0'));
                // The minor part is the eight characters starting at index 6 of the file name; a
                // shorter name throws.
                var minor = item["fileName"]!.GetValue<string>().Substring(6, 8);
                nsiEsklpFileResponse.Items
                    .Add(new NsiEsklpFileItemResponse()
                    {
                        FileId = item!["fileId"]!.GetValue<string>(),
                        Version = $"{major}.{minor}",
                    });
            }

            // Each version becomes major * 100000000 + minor as a BigInteger: "1201.12345678"
            // gives 120112345678.
            var refbookVersions = nsiEsklpFileResponse.Items.Select(x => x.Version)
                .Select(x =>
                    {
                        var xx = x.Split(".");
                        return (BigInteger.Parse(xx[0]) * 100000000) + BigInteger.Parse(xx[1]);
                    })
                .ToList();
            // Loads every stored version of the esklp_group refbook, then builds the same keys in
            // memory and keeps only those that occur on this page.
            var rb_refbookVersions = (await _context.RefbookVersions
                    .Where(x => x.Refbook.Code == "esklp_group")
                    .ToListAsync(cancellationToken))
                .Select(x => new BigInteger(x.Major) * 100000000 + new BigInteger(x.Minor))
                .Where(x => refbookVersions.Contains(x))
                .ToList();
            foreach (var item in nsiEsklpFileResponse.Items)
            {
                // The minor part is always eight characters and the multiplier has eight zeros, so
                // a key's decimal text equals the version with its dot removed, and a string
                // comparison finds the match.
                if (rb_refbookVersions.Any(x => item.Version.Replace(".", "") == x.ToString()))
                {
                    item.IsLoaded = true;
                }
            }

            return nsiEsklpFileResponse;
        }
    }
}
