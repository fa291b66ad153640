/*
 * Returns one page of rows from the version table of the refbook with code
 * "1.2.643.5.1.13.13.11.1002", optionally narrowed to a single id. The refbook and its RefbookType
 * are loaded first. RefbookVersionDataService then resolves the table for the requested version,
 * and the same service turns the page query into item views. Errors while counting or reading are
 * logged and answered with an empty page.
 */
using Sytadex.Nsi.Api.Model;
using Sytadex.Nsi.Api.Model.Request;
using Sytadex.Nsi.Application.Service.Refbook;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.Refbook;
using Microsoft.EntityFrameworkCore;
using System.Text;

namespace Sytadex.Nsi.Api.Service;

public class Frnsi_1_2_643_5_1_13_13_11_1002_Service
{
    private readonly MainNsiDbContext _context;
    private readonly RefbookVersionDataService _refbookVersionDataService;
    private readonly ILogger<Frnsi_1_2_643_5_1_13_13_11_1002_Service> _logger;


    public Frnsi_1_2_643_5_1_13_13_11_1002_Service(MainNsiDbContext context, RefbookVersionDataService refbookVersionDataService, ILogger<Frnsi_1_2_643_5_1_13_13_11_1002_Service> logger)
    {
        _context = context;
        _refbookVersionDataService = refbookVersionDataService;
        _logger = logger;
    }
    
    public async Task<PageList<RefbookVersionDataItemView>> ListViewAsync(string version,
        Frnsi_1_2_643_5_1_13_13_11_1002_VersionDataRequest versionDataRequest,
        CancellationToken cancellationToken)
    {
        var refbook = await _context.Refbooks.Include(x => x.RefbookType)
            .FirstOrDefaultAsync(x => x.Code == "1.2.643.5.1.13.13.11.1002");
        // The refbook and table-name lookups sit outside the try, so their exceptions reach the
        // caller instead of producing an empty page.
        var tableName = await _refbookVersionDataService.GetTableName(refbook, version, cancellationToken);
        try
        {
            // Фильтры
            var filters = new List<string>();
            if(versionDataRequest.Id.HasValue)
            {
                filters.Add($"id = {versionDataRequest.Id}");
            }
            // Filters are joined with a newline and "and"; with only the Id filter this yields
            // e.g. "where id = 5", and with no filters the string is empty.
            var filtersString = (filters != null) && filters.Any() ? $"where {string.Join("\nand", filters)}" : string.Empty;
            var countSql = $"select count(*) from {tableName} {filtersString}";
            // The count comes back as a long and is narrowed to int for TotalCount.
            var totalCount = _context.RawSqlQuery(countSql, (System.Data.Common.DbDataReader x) => { return new { Count = (long)x[0] }; }, cancellationToken).FirstOrDefault().Count;

            var sql = new StringBuilder($"select * from {tableName} {filtersString}");
            sql.AppendLine($" LIMIT {versionDataRequest.PageSize}");
            // The offset skips the earlier pages: PageNumber 2 with PageSize 50 gives OFFSET 50.
            sql.AppendLine($" OFFSET {versionDataRequest.PageSize * (versionDataRequest.PageNumber - 1)}");
            var refbookVersionDataItems = await _refbookVersionDataService.GetRefbookVersionDataItemViews(refbook, sql.ToString(), cancellationToken);

            var pageList = new PageList<RefbookVersionDataItemView>
            {
                Items = refbookVersionDataItems,
                Page = new PageListDetail { TotalCount = (int)totalCount, PageNumber = versionDataRequest.PageNumber, PageSize = versionDataRequest.PageSize }
            };
            return pageList;
        }
        catch (Exception e)
        {
            // Only the message is logged; the caller gets no error, just an empty page with
            // TotalCount 0 and the requested page number and size.
            _logger.LogError($"Ошибка получения должностей: '{e.Message}'");
            var pageList = new PageList<RefbookVersionDataItemView>
            {
                Items = new List<RefbookVersionDataItemView>(),
                Page = new PageListDetail { TotalCount = 0, PageNumber = versionDataRequest.PageNumber, PageSize = versionDataRequest.PageSize }
            };
            return pageList;
        }
    }
}
