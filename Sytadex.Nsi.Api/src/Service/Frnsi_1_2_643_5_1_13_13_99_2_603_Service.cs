/*
 * Pages through the rows of one version of the refbook whose code is fixed below, narrowing them
 * by a case-insensitive substring of the code column when one is given. ListViewAsync resolves the
 * refbook and the version's table name through RefbookVersionDataService. It runs a raw count and
 * a LIMIT/OFFSET select built from one shared WHERE text, then hands the select text back to the
 * service, which produces the item views. Failures after the table name is resolved turn into an
 * empty page.
 */
using System.Text;
using Sytadex.Nsi.Api.Model;
using Sytadex.Nsi.Api.Model.Request;
using Sytadex.Nsi.Application.Service.Refbook;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.Refbook;
using Sytadex.Nsi.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Npgsql;

namespace Sytadex.Nsi.Api.Service;

/// <summary>
/// Нормативно-справочная информация для договоров по Закону № 223
///  1.2.643.5.1.13.13.99.2.603
/// </summary>
public class Frnsi_1_2_643_5_1_13_13_99_2_603_Service
{
    private readonly MainNsiDbContext _context;
    private readonly RefbookVersionDataService _refbookVersionDataService;

    public Frnsi_1_2_643_5_1_13_13_99_2_603_Service(MainNsiDbContext context, RefbookVersionDataService refbookVersionDataService)
    {
        _context = context;
        _refbookVersionDataService = refbookVersionDataService;
    }

    /// <summary>
    /// Получить информацию о записи в версии справочника
    /// </summary>
    /// <param name="version"></param>
    /// <param name="versionDataRequest"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public async Task<PageList<RefbookVersionDataItemView>> ListViewAsync(string version, Frnsi_1_2_643_5_1_13_13_99_2_603_VersionDataRequest versionDataRequest, CancellationToken cancellationToken)
    {
        // The refbook is looked up together with its RefbookType, and the null-forgiving operator
        // sends a missing match on unchecked.
        var refbook = await _context.Refbooks.Include(x => x.RefbookType).FirstOrDefaultAsync(x => x.Code == "1.2.643.5.1.13.13.99.2.603");
        var table_name = await _refbookVersionDataService.GetTableName(refbook!, version, cancellationToken);
        try
        {
            var where = new List<string>();

            // Code is matched case-insensitively as a substring, so "12" finds "0123". An empty or
            // whitespace Code leaves the query unfiltered.
            if (!string.IsNullOrWhiteSpace(versionDataRequest.Code))
            {
                where.Add($"code ILIKE  '%{versionDataRequest.Code.Replace("'", "''")}%'");
            }

            // whereText stays empty when no filter was added, so both queries read the whole
            // table.
            var whereText = where != null && where.Any() ? $"where {string.Join("\nand", where)}" : string.Empty;
            var countSql = $"select count(*) from {table_name} {whereText}";
            // The single count(*) row is read as long, and FirstOrDefault gives 0 if no row comes
            // back.
            var totalCount = _context.RawSqlQuery(countSql, x => (long)x[0], cancellationToken).FirstOrDefault();
            var sql = new StringBuilder($"select * from {table_name} {whereText}");
            sql.AppendLine($"LIMIT {versionDataRequest.PageSize}");
            // A PageNumber of 0 yields an offset of minus PageSize, because the value is not
            // checked here.
            sql.AppendLine($"OFFSET {(versionDataRequest.PageSize * (versionDataRequest.PageNumber - 1))}");

            // The service receives the finished SQL text and the refbook and returns the mapped
            // rows.
            var items = await _refbookVersionDataService.GetRefbookVersionDataItemViews(refbook!, sql.ToString(), cancellationToken);

            return new PageList<RefbookVersionDataItemView>()
            {
                Items = items,
                Page = new PageListDetail()
                {
                    TotalCount = (int)totalCount,
                    PageNumber = versionDataRequest.PageNumber,
                    PageSize = versionDataRequest.PageSize
                }
            };
        }
        catch (Exception)
        {

        }

        // Used only when the try block threw. It keeps the requested paging values but reports no
        // items and a zero total.
        return new PageList<RefbookVersionDataItemView>()
        {
            Items = new List<RefbookVersionDataItemView>(),
            Page = new PageListDetail()
            {
                TotalCount = 0,
                PageNumber = versionDataRequest.PageNumber,
                PageSize = versionDataRequest.PageSize
            }
        };
    }
}
