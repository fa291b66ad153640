/*
 * Serves bid comments and two lookup lists over one EF Core context. Comment methods page, create
 * and update BidCommentEntities through AutoMapper and stamp CreateDate themselves. Region codes
 * come from a LINQ query. Organization names are built as raw SQL and run by QueryWithTermAsync,
 * which borrows the context's connection and current transaction and binds the optional term as a
 * parameter.
 */
using Sytadex.Mis.Core.Dto.Base.Journal;
using Sytadex.Nsi.Api.Model;
using Sytadex.Nsi.Api.Model.Domain;
using Sytadex.Nsi.Api.Model.Dto.BidComment;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.MisRefbook;
using System.Data;
using System.Data.Common;
using Npgsql;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using AutoMapper;

namespace Sytadex.Nsi.Api.Service;

public class BidService
{
    private readonly MainNsiDbContext context;
    private readonly IMapper mapper;

    public BidService(MainNsiDbContext context, IMapper mapper)
    {
        this.context = context;
        this.mapper = mapper;
    }

    /// <summary>
    /// Returns the comments of one bid, counted before SortAndPagging so TotalCount reflects all of
    /// that bid's comments.
    /// </summary>
    public async Task<PageList<BidComment>> GetComments(int bidId, BaseJournalFilter baseJournalFilter, CancellationToken cancellationToken)
    {
        IQueryable<BidCommentEntity> queryItems = context.BidCommentEntities
            .Where(x => x.BidId == bidId);

        int totalCount = await queryItems.CountAsync(cancellationToken: cancellationToken);

        queryItems = queryItems.SortAndPagging(baseJournalFilter);

        List<BidCommentEntity> items = await queryItems.ToListAsync(cancellationToken: cancellationToken);

        return new PageList<BidComment>()
        {
            Items = items.Select(x => mapper.Map<BidComment>(x)),
            Page = new PageListDetail
            {
                TotalCount = totalCount,
                PageNumber = baseJournalFilter.PageNumber,
                PageSize = baseJournalFilter.PageSize,
            },
        };
    }

    public async Task<BidComment> CreateComment(BidCommentSave bidCommentSave, CancellationToken cancellationToken)
    {
        BidCommentEntity bidComment = mapper.Map<BidCommentEntity>(bidCommentSave);

        // The timestamp is set here in UTC rather than taken from the mapped input.
        bidComment.CreateDate = DateTimeOffset.UtcNow;

        await context.BidCommentEntities.AddAsync(bidComment, cancellationToken: cancellationToken);

        await context.SaveChangesAsync(cancellationToken: cancellationToken);

        return mapper.Map<BidComment>(bidComment);
    }

    public async Task<BidComment> UpdateComment(int id, BidCommentSave bidCommentSave, CancellationToken cancellationToken)
    {
        BidCommentEntity bidComment = await context.BidCommentEntities.FirstOrDefaultAsync(x => x.Id == id, cancellationToken: cancellationToken) ?? throw new InvalidOperationException($"Запись с идентификатором = {id} - не существует");

        mapper.Map(bidCommentSave, bidComment);

        // Updating also replaces CreateDate with the current UTC time, so it reflects the latest
        // save.
        bidComment.CreateDate = DateTimeOffset.UtcNow;

        // The entity is already tracked; Update marks every property as modified, so all columns
        // are written.
        context.BidCommentEntities.Update(bidComment);

        await context.SaveChangesAsync(cancellationToken: cancellationToken);

        return mapper.Map<BidComment>(bidComment);
    }

    /// <summary>
    /// Returns distinct region codes sorted by the database; null, empty and whitespace-only values
    /// are left out.
    /// </summary>
    public async Task<IEnumerable<string>> GetRegionCodes(CancellationToken cancellationToken)
    {
        List<string> items = await context.BidEntities
            .Where(x => !string.IsNullOrWhiteSpace(x.RegionCode))
            .Select(x => x.RegionCode)
            .Distinct()
            .OrderBy(x => x)
            .ToListAsync(cancellationToken: cancellationToken);

        return items;
    }

    public async Task<PageList<string>> GetOrganizations(MisRefbookRequest request, CancellationToken cancellationToken)
    {
        // Rows with an empty name are excluded, and a NULL name fails the != comparison in SQL and
        // is excluded too.
        string query = @"
select distinct author_organization_name
from nsi_service.bid
where author_organization_name != ''";

        string? term = null;
        if (!string.IsNullOrWhiteSpace(request.Term))
        {
            term = request.Term;
            // The pattern is concatenated on the SQL side and the term is bound as @term, so it is
            // never spliced into the query text.
            query += @"
and author_organization_name ilike '%' || @term || '%'";
        }

        // The count wraps the filtered query as a subquery before ORDER BY and LIMIT are appended,
        // so it counts all distinct names; an empty result yields 0.
        int total = (await QueryWithTermAsync($@"select count(*)::int from ({query}) tmp_count", term, x => (int)x[0], default)).FirstOrDefault();

        // With no Sort there is no ORDER BY; any Sort gives ascending order unless it contains
        // "name desc".
        if (request.Sort != null && request.Sort.Any())
        {
            if (request.Sort.Contains("name") || request.Sort.Contains("name desc"))
            {
                query += $@"
order by author_organization_name {(request.Sort.Contains("name desc") ? "desc" : string.Empty)}";
            }
            else
            {
                query += @$"
order by author_organization_name";
            }
        }

        // Offset is PageSize × (PageNumber − 1): PageSize 20 and PageNumber 3 give limit 20 offset
        // 40.
        query += @$"
limit {request.PageSize} offset {request.PageSize * (request.PageNumber - 1)}";

        List<string> items = await QueryWithTermAsync(query, term, x => (string)x[0], cancellationToken);

        return new PageList<string>()
        {
            Items = items,
            Page = new PageListDetail()
            {
                TotalCount = total,
                PageNumber = request.PageNumber,
                PageSize = request.PageSize
            }
        };
    }

    /// <summary>
    /// Runs raw SQL on the context's own connection, inside its current transaction if there is
    /// one, and maps each row with map. It opens the connection only if it was closed and closes it
    /// only in that case, so a connection EF holds open is left as it was.
    /// </summary>
    private async Task<List<T>> QueryWithTermAsync<T>(string query, string? term, Func<DbDataReader, T> map, CancellationToken cancellationToken)
    {
        DbConnection connection = context.Database.GetDbConnection();
        bool opened = connection.State != ConnectionState.Open;
        if (opened)
        {
            await connection.OpenAsync(cancellationToken);
        }

        try
        {
            await using DbCommand command = connection.CreateCommand();
            command.CommandText = query;
            command.Transaction = context.Database.CurrentTransaction?.GetDbTransaction();
            if (term != null)
            {
                // The parameter name must match @term in the query text.
                command.Parameters.Add(new NpgsqlParameter("term", term));
            }

            List<T> result = new List<T>();
            await using DbDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
            while (await reader.ReadAsync(cancellationToken))
            {
                result.Add(map(reader));
            }

            return result;
        }
        finally
        {
            if (opened)
            {
                await connection.CloseAsync();
            }
        }
    }
}
