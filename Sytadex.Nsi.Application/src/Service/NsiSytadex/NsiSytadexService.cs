/*
 * Serves three queries over reference books. It lists the data sources set in the options,
 * searches reference books on the remote API of a source picked by name, and lists the versions of
 * one book on a source picked by code suffix. Each remote query is an HTTP GET to the source's
 * NsiApiUrl, and its JSON page is mapped to response items. Items already stored in the local
 * database get IsLoaded set. Search returns codes with "_" plus the source suffix added, and
 * VersionsAsync uses that suffix to find the source and strips it to get the remote code.
 */
using Sytadex.Mis.Core.Common.Exceptions;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.Mis.Refbook;
using Sytadex.Nsi.Dto.NsiSytadex;
using Sytadex.Nsi.Dto.NsiSyreRex;
using Sytadex.Nsi.Dto.Refbook;
using Microsoft.EntityFrameworkCore;
using System.Net.Http.Json;

namespace Sytadex.Nsi.Application.Service.NsiSytadex
{
    /// <summary>
    /// Сервис для работы со справочниками НСИ
    /// </summary>
    /// <param name="context">Контект БД</param>
    /// <param name="nsiSytadexOptions">Опции сервиса НСИ</param>
    public class NsiSytadexService(NsiDbContext context, NsiApplicationInitOptions nsiSytadexOptions)
    {
        #region Поля

        /// <summary>
        /// Used only to check which remote books and versions already exist locally.
        /// </summary>
        private readonly NsiDbContext _context = context;
        /// <summary>
        /// Holds the configured data sources, each with Name, NsiApiUrl and Suffix, which every
        /// method reads.
        /// </summary>
        private readonly NsiApplicationInitOptions _nsiSytadexOptions = nsiSytadexOptions;

        #endregion

        #region Методы

        /// <summary>
        /// Запрос на получение списка источников данных
        /// </summary>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns></returns>
        public async Task<NsiSytadexDataSourceResponse> DataSourceAsync(CancellationToken cancellationToken)
        {
            // Built from configuration alone, with no remote or database call, so the token is not
            // used. Items is a deferred Select over the configured sources.
            var datasourceResponse = new NsiSytadexDataSourceResponse()
            {
                Items = _nsiSytadexOptions.NsiSytadex.DataSources
                    .Select(x => new NsiSytadexDataSourceItemResponse()
                    {
                        Name = x.Name,
                    })
            };

            return datasourceResponse;
        }

        /// <summary>
        /// Запрос на поиск справочников
        /// </summary>
        /// <param name="nsiSytadexSearchDictionaryRequest">Запрос</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns></returns>
        /// <exception cref="DomainException">Указанный источник данных не найден</exception>
        public async Task<NsiSytadexDictionaryResponse> SearchDictionaryAsync(NsiSytadexSearchDictionaryRequest nsiSytadexSearchDictionaryRequest, CancellationToken cancellationToken)
        {
            // The name must match exactly; if several sources share a name, the first one
            // configured is used.
            var dataSource = _nsiSytadexOptions.NsiSytadex.DataSources.FirstOrDefault(x => x.Name == nsiSytadexSearchDictionaryRequest.DataSourceName);
            if (dataSource == null)
            {
                throw new DomainException($"Указанный источник данных '{nsiSytadexSearchDictionaryRequest.DataSourceName}' не найден");
            }
            // The query string is built by hand. Only Term is escaped, because the page values are
            // numbers.
            var url = $"misRefbook/view?";
            url += $"pageSize={nsiSytadexSearchDictionaryRequest.PageSize}";
            url += $"&pageNumber={nsiSytadexSearchDictionaryRequest.PageNumber}";
            if (!string.IsNullOrWhiteSpace(nsiSytadexSearchDictionaryRequest.Term))
            {
                url += $"&term={Uri.EscapeDataString(nsiSytadexSearchDictionaryRequest.Term)}";
            }

            var request = new HttpRequestMessage(HttpMethod.Get, url);

            // A relative request URL is resolved against BaseAddress, so if NsiApiUrl has a path
            // without a trailing slash, its last segment is replaced.
            using var httpClient = new HttpClient();
            httpClient.BaseAddress = new Uri(dataSource.NsiApiUrl);
            var response = await httpClient.SendAsync(request, cancellationToken);
            var refbookViews = await response.Content.ReadFromJsonAsync<PageList<RefbookView>>(cancellationToken);

            // The source suffix makes codes unique across sources: remote code "A1" from a source
            // with suffix "X" becomes "A1_X". This is the form stored in the local Refbooks table.
            var items = refbookViews.Items.Select(x => new NsiSytadexDictionaryItemResponse()
            {
                Name = x.Name,
                Code = x.Code + "_" + dataSource.Suffix,
            }).ToList();

            var codes = items.Select(x => x.Code).ToList();
            // One query fetches every matching local book. The HashSet then gives constant-time
            // lookups in the loop below.
            var refbookEntities = await _context.Refbooks.Where(x => codes.Contains(x.Code)).ToListAsync();
            var refbookCodes = new HashSet<string>(refbookEntities.Select(x => x.Code));

            foreach (var item in items)
            {
                if (refbookCodes.Contains(item.Code))
                {
                    item.IsLoaded = true;
                }
            }

            // The page number and size repeat the request values, while TotalCount comes from the
            // remote source.
            var csv = new NsiSytadexDictionaryResponse()
            {
                Items = items,
                Page = new PageListDetail()
                {
                    PageNumber = nsiSytadexSearchDictionaryRequest.PageNumber,
                    PageSize = nsiSytadexSearchDictionaryRequest.PageSize,
                    TotalCount = refbookViews.Page.TotalCount,
                }
            };
            return csv;
        }

        /// <summary>
        /// Запрос на получение списка версий по их коду
        /// </summary>
        /// <param name="nsiSytadexVersionsRequest">Запрос</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns></returns>
        /// <exception cref="DomainException">Неизвестный источник данных или код запрашиваемого справочника</exception>
        public async Task<NsiSytadexVersionResponse> VersionsAsync(NsiSytadexVersionRequest nsiSytadexVersionsRequest, CancellationToken cancellationToken = default)
        {
            // The first configured source whose suffix ends the code is chosen, so configuration
            // order decides between overlapping suffixes.
            var dataSource = _nsiSytadexOptions.NsiSytadex.DataSources.FirstOrDefault(x => nsiSytadexVersionsRequest.Code.EndsWith(x.Suffix));
            if (dataSource == null)
            {
                throw new DomainException($"Источник данных для справочника '{nsiSytadexVersionsRequest.Code}' не найден");
            }
            // Removes "_" plus the suffix to get the remote code: "A1_X" with suffix "X" becomes
            // "A1". Replace removes every occurrence, not just the one at the end.
            var url = $"misRefbook/{Uri.EscapeDataString(nsiSytadexVersionsRequest.Code.Replace($"_{dataSource.Suffix}", string.Empty))}/version/view?";
            url += $"pageSize={nsiSytadexVersionsRequest.PageSize}";
            url += $"&pageNumber={nsiSytadexVersionsRequest.PageNumber}";
            // Sorts newest versions first.
            url += $"&sort=version desc";
            if (!string.IsNullOrWhiteSpace(nsiSytadexVersionsRequest.Term))
            {
                url += $"&term={Uri.EscapeDataString(nsiSytadexVersionsRequest.Term)}";
            }

            var request = new HttpRequestMessage(HttpMethod.Get, url);

            using var httpClient = new HttpClient();
            httpClient.BaseAddress = new Uri(dataSource.NsiApiUrl);
            var response = await httpClient.SendAsync(request, cancellationToken);
            var refbookViewVersions = await response.Content.ReadFromJsonAsync<PageList<RefbookVersionView>>(cancellationToken);

            var items = refbookViewVersions.Items.Select(x => new NsiSytadexVersionItemResponse()
            {
                Version = x.Version,
            }).ToList();

            var versions = items.Select(x => x.Version).ToList();
            // Local versions are compared as Major.Minor text, so Major 2, Minor 10 gives "2.10",
            // which must equal the remote Version string exactly. The filter uses the full
            // suffixed code, as stored locally.
            var refbookVersionEntities = await _context.RefbookVersions.Where(x => x.Refbook.Code == nsiSytadexVersionsRequest.Code && versions.Contains(x.Major + "." + x.Minor)).ToListAsync();

            var allVersion = new HashSet<string>(refbookVersionEntities.Select(x => x.Major + "." + x.Minor));

            foreach (var item in items)
            {
                if (allVersion.Contains(item.Version))
                {
                    item.IsLoaded = true;
                }
            }

            // Unlike search, only the total count is returned, without the page number or size.
            var csv = new NsiSytadexVersionResponse()
            {
                Items = items,
                TotalCount = refbookViewVersions.Page.TotalCount,
            };
            return csv;
        }

        #endregion
    }
}
