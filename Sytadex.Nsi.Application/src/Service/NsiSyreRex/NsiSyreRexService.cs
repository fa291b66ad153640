/*
 * Browses dictionary definitions in external SQL Server databases named in configuration and
 * reports which of them are already stored as local refbooks. DataSourceAsync exposes only the
 * configured source names. SearchDictionaryAsync resolves one source by name, opens its
 * connection, runs a count query and then a page query built from the same filter, and forms codes
 * from HeadTable plus the source's Suffix. Those codes are then checked in one query against the
 * NsiDbContext refbooks.
 */
using Sytadex.Mis.Core.Common.Exceptions;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.NsiSyreRex;
using Microsoft.EntityFrameworkCore;
using System.Data.SqlClient;

namespace Sytadex.Nsi.Application.Service.NsiSyreRex
{
    /// <summary>
    /// Сервис SyreRex
    /// </summary>
    public class NsiSyreRexService
    {
        private readonly NsiDbContext _context;
        private readonly NsiApplicationInitOptions _nsiSyreRexOptions;

        /// <summary>
        /// Cервис SyreRex
        /// </summary>
        /// <param name="context"></param>
        /// <param name="nsiSyreRexOptions"></param>
        public NsiSyreRexService(NsiDbContext context, NsiApplicationInitOptions nsiSyreRexOptions)
        {
            _context = context;
            _nsiSyreRexOptions = nsiSyreRexOptions;
        }


        /// <summary>
        /// Список источников данных
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<NsiSyreRexDataSourceResponse> DataSourceAsync(CancellationToken cancellationToken)
        {
            // Only Name is projected, so connection strings and suffixes stay out of the response.
            return new NsiSyreRexDataSourceResponse
            {
                Items = _nsiSyreRexOptions.NsiSyreRex.DataSources.Select(x => new NsiSyreRexDataSourceItemResponse
                {
                    Name = x.Name
                })
            };
        }

        /// <summary>
        /// Поиск справочника
        /// </summary>
        /// <param name="syreRexSearchDictionaryRequest"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        /// <exception cref="DomainException"></exception>
        public async Task<NsiSyreRexDictionaryResponse> SearchDictionaryAsync(NsiSyreRexSearchDictionaryRequest syreRexSearchDictionaryRequest, CancellationToken cancellationToken)
        {
            // Names are compared with ordinal, case-sensitive string equality; an unknown name
            // raises DomainException before any connection is opened.
            var dataSource = _nsiSyreRexOptions.NsiSyreRex.DataSources.FirstOrDefault(x => x.Name == syreRexSearchDictionaryRequest.DataSourceName);
            if (dataSource == null)
            {
                throw new DomainException($"Указанный источник данных '{syreRexSearchDictionaryRequest.DataSourceName}' не найден");
            }

            await using var connection = new SqlConnection(dataSource.ConnectionString);
            await connection.OpenAsync();
            var queryString = @"
select
    count(*)
from x_DocTypeDef 
where DocTypeDefID != 0";
            // The term filter is added with the same text to both queries, so the count covers
            // exactly the rows the page query can return; the term is bound as a parameter wrapped
            // in % for a substring match, e.g. ab becomes %ab%.
            if (!string.IsNullOrWhiteSpace(syreRexSearchDictionaryRequest.Term))
            {
                queryString += " and (HeadTable like @term or Caption like @term)";
            }

            await using var totalCountCommand = new SqlCommand(queryString, connection);
            if (!string.IsNullOrWhiteSpace(syreRexSearchDictionaryRequest.Term))
            {
                totalCountCommand.Parameters.AddWithValue("@term", $"%{syreRexSearchDictionaryRequest.Term}%");
            }
            var totalCountValue = await totalCountCommand.ExecuteScalarAsync();
            // count(*) yields an SQL int, which arrives boxed as Int32, so the direct cast holds.
            var totalCount = (int)totalCountValue;

            queryString

            = @"
select
    HeadTable, 
    Caption 
from x_DocTypeDef 
where DocTypeDefID != 0";
            if (!string.IsNullOrWhiteSpace(syreRexSearchDictionaryRequest.Term))
            {
                queryString += " and (HeadTable like @term or Caption like @term)";
            }

            // Paging applies only when both values are positive; otherwise every matching row
            // comes back in no set order. Page 3 of size 20 skips (3 - 1) * 20 = 40 rows and
            // fetches the next 20.
            if(syreRexSearchDictionaryRequest.PageNumber > 0 && syreRexSearchDictionaryRequest.PageSize > 0)
            {
                queryString += $@" 
order by DocTypeDefID
offset {(syreRexSearchDictionaryRequest.PageNumber - 1) * syreRexSearchDictionaryRequest.PageSize} rows 
fetch next {syreRexSearchDictionaryRequest.PageSize} rows only;";
            }

            await using var recordCommand = new SqlCommand(queryString, connection);
            if (!string.IsNullOrWhiteSpace(syreRexSearchDictionaryRequest.Term))
            {
                recordCommand.Parameters.AddWithValue("@term", $"%{syreRexSearchDictionaryRequest.Term}%");
            }
            await using var reader = await recordCommand.ExecuteReaderAsync();
            var items = new List<NsiSyreRexDictionaryItemResponse>();
            while (await reader.ReadAsync())
            {
                // Codes join HeadTable and the data source's Suffix, e.g. table T with suffix s
                // gives T_s, so one table read from two sources maps to two codes; a null column
                // makes GetString throw.
                items.Add(new NsiSyreRexDictionaryItemResponse
                {
                    Code = reader.GetString(0) + "_" + dataSource.Suffix,
                    Name = reader.GetString(1)
                });
            }

            var refbookCodes = items.Select(x => x.Code).ToList();
            var refbooks = await _context.Refbooks.Where(x => refbookCodes.Contains(x.Code)).ToListAsync();
            // A set of stored codes turns each item check into a constant-time lookup; items with
            // no stored refbook keep IsLoaded unset.
            var existingItemCodes = new HashSet<string>(refbooks.Select(x => x.Code));
            foreach (var item in items)
            {
                if (existingItemCodes.Contains(item.Code))
                {
                    item.IsLoaded = true;
                }
            }

            // Page echoes the request's paging values, even when they were not positive and no
            // paging was applied.
            return new NsiSyreRexDictionaryResponse
            {
                Items = items,
                Page = new PageListDetail
                {
                    PageNumber = syreRexSearchDictionaryRequest.PageNumber,
                    PageSize = syreRexSearchDictionaryRequest.PageSize,
                    TotalCount = totalCount
                }
            };
        }
    }
}
