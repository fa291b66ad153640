/*
 * Lists open-data sets by scraping the HTML page at the relative path opendata of the named
 * NsiRosstat client, then flags each set already stored locally. Anchor links are pulled out by
 * regex and normalized into a code and a name. They are then checked in one query against refbooks
 * of type rosstat whose codes carry a rosstat_ prefix.
 */
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Dto.NsiRosstat;
using Microsoft.EntityFrameworkCore;
using System.Text.RegularExpressions;

namespace Sytadex.Nsi.Application.Service.NsiRosstat
{
    /// <summary>
    /// Сервис Росстат
    /// </summary>
    public class NsiRosstatService
    {
        private readonly NsiDbContext _context;
        private readonly IHttpClientFactory _httpClientFactory;

        /// <summary>
        /// Cервис Росстат
        /// </summary>
        /// <param name="context"></param>
        /// <param name="httpClientFactory"></param>
        public NsiRosstatService(IHttpClientFactory httpClientFactory, NsiDbContext context)
        {
            _httpClientFactory = httpClientFactory;
            _context = context;
        }


        public async Task<NsiRosstatRefbookResponse> RefbooksAsync(NsiRosstatRefbookRequest nsiRosstatRefbookRequest, CancellationToken cancellationToken = default)
        {
            var httpClient = _httpClientFactory.CreateClient("NsiRosstat");

            var requestUri = $"opendata";

            var httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, requestUri);
            var httpResponseMessage = await httpClient.SendAsync(httpRequestMessage, cancellationToken);

            var content = await httpResponseMessage.Content.ReadAsStringAsync(cancellationToken);

            // Each match captures the path after opendata/ as group 1 and the link text as group
            // 2; since . does not cross newlines, a link is only found when it sits on one line.
            var refbookCodes = Regex.Matches(content, @"<a\s+href="".*opendata/(.*)"">(.*)</a>");

            var nsiRosstatRefbookResponse = new NsiRosstatRefbookResponse();
            nsiRosstatRefbookResponse.Items = [];
            // TotalCount is the number of regex matches, taken before any item is built.
            nsiRosstatRefbookResponse.TotalCount = refbookCodes.Count;

            foreach (Match match in refbookCodes)
            {
                if (match.Groups.Count >= 3)
                {
                    var code = match.Groups[1].Value;
                    // Hyphens become underscores and runs of whitespace in the name collapse to
                    // one space, e.g. path abc-def with text " Foo\n  Bar " yields code abc_def
                    // and name Foo Bar.
                    code = code.Replace("-", "_");
                    var name = match.Groups[2].Value;
                    name = Regex.Replace(name, @"\s+", " ").Trim();

                    nsiRosstatRefbookResponse.Items.Add(new NsiRosstatRefbookItemResponse
                    {
                        Code = code,
                        Name = name
                    });
                }
            }

            // Stored codes carry a rosstat_ prefix, so abc_def is looked up as rosstat_abc_def,
            // and only refbooks whose type is named rosstat count.
            var refbookCodesList = nsiRosstatRefbookResponse.Items.Select(x => $"rosstat_{x.Code}").ToList();
            var refbooks = await _context.Refbooks.Where(x => refbookCodesList.Contains(x.Code) && x.RefbookType.Name == "rosstat").ToListAsync(cancellationToken);

            foreach (var item in nsiRosstatRefbookResponse.Items)
            {
                if (refbooks.Any(x => x.Code == $"rosstat_{item.Code}"))
                {
                    item.IsLoaded = true;
                    continue;
                }
            }

            return nsiRosstatRefbookResponse;
        }
    }
}
