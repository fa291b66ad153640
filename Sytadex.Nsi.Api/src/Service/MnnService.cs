/*
 * Serves CRUD and paged listing for MNN records in MainNsiDbContext, with AutoMapper converting
 * between entities and DTOs. Listing filters by a search term and counts the matches. It then
 * applies an optional numeric code sort and leaves the remaining sorting and paging to
 * SortAndPagging. Each write saves first, then calls ExecuteRelatedProtocolsAsync with "mnn", the
 * record id and a one-letter flag: "I", "U" or "D".
 */
using System.Linq.Expressions;
using AutoMapper;
using Sytadex.Mis.Core.Dto;
using Sytadex.Mis.Core.Dto.Base.Journal;
using Sytadex.Nsi.Api.Model;
using Sytadex.Nsi.Api.Model.Domain;
using Sytadex.Nsi.Api.Model.Dto.Mnn;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.MisRefbook;
using Microsoft.EntityFrameworkCore;

namespace Sytadex.Nsi.Api.Service;

public class MnnService
{
    private readonly MainNsiDbContext _context;
    private readonly IMapper _mapper;
    private readonly MisEntityService _misEntityService;

    public MnnService(MainNsiDbContext context, IMapper mapper, MisEntityService misEntityService)
    {
        _context = context;
        _mapper = mapper;
        _misEntityService = misEntityService;
    }

    public async Task<PageListMnn> ListAsync(MisRefbookRequest misRefbookRequest, CancellationToken cancellationToken)
    {
        var query = _context.MnnEntities.AsQueryable();
        
        if (!string.IsNullOrWhiteSpace(misRefbookRequest.Term))
        {
            // Case-insensitive substring match on either Name or Code, so term "12" matches codes
            // "12" and "3120".
            query = query.Where(x =>
                EF.Functions.ILike(x.Name, $"%{misRefbookRequest.Term}%") ||
                EF.Functions.ILike(x.Code, $"%{misRefbookRequest.Term}%"));
        }

        // Counted before sorting and paging, so TotalCount covers every matching row, not just the
        // current page.
        var totalCount = await query.CountAsync(cancellationToken);

        if (misRefbookRequest.Sort.Any(x => x.ToLower().Contains("code")))
        {
            // Uses the first sort entry mentioning "code". For example, "Code desc" splits into
            // ["Code","desc"] and sorts descending. Only a lone token or an exact lowercase "asc"
            // gives ascending order.
            var codeSort = misRefbookRequest.Sort.FirstOrDefault(x => x.ToLower().Contains("code")).Trim().Split(" ");
            
            // Converting Code to Int64 orders codes numerically, so "9" comes before "10".
            query = codeSort.Count() == 1 || codeSort[1] == "asc" ? 
                query.OrderBy(x => Convert.ToInt64(x.Code))
                : query.OrderByDescending(x => Convert.ToInt64(x.Code));
            
            // Removes every code entry from the request's Sort so SortAndPagging does not sort by
            // code again as text. This changes the caller's request object.
            misRefbookRequest.Sort = misRefbookRequest.Sort.Where(x => !x.ToLower().Contains("code")).ToArray();
        }
        query = query.SortAndPagging(misRefbookRequest);
        var mnnEntities = await query.ToListAsync(cancellationToken);
        return new PageListMnn
        {
            Items = mnnEntities.Select(x => _mapper.Map<Model.Dto.Mnn.Mnn>(x)),
            Page = new PageListDetail
            {
                TotalCount = totalCount,
                PageNumber = misRefbookRequest.PageNumber,
                PageSize = misRefbookRequest.PageSize
            }
        };
    }

    public async Task<Model.Dto.Mnn.Mnn> GetByIdAsync(int id, CancellationToken cancellationToken)
    {
        var mnnEntity = await _context.MnnEntities.FirstOrDefaultAsync(x => x.Id == id, cancellationToken);
        // When no row has this id, the mapper receives null.
        return _mapper.Map<Model.Dto.Mnn.Mnn>(mnnEntity);
    }

    public async Task<SaveResponse> PostAsync(MnnSave mnnSave, CancellationToken cancellationToken)
    {
        var mnn = _mapper.Map<MnnEntity>(mnnSave);
        // Replaces any mapped Code with one generated under the "mnn" key.
        mnn.Code = _misEntityService.GenerateCode("mnn");
        await _context.MnnEntities.AddAsync(mnn, cancellationToken);
        await _context.SaveChangesAsync(cancellationToken);

        // Runs after SaveChangesAsync so that mnn.Id holds the id the database assigned.
        await _misEntityService.ExecuteRelatedProtocolsAsync("mnn", mnn.Id, "I");

        return new SaveResponse { Id = mnn.Id };
    }

    public async Task<SaveResponse> PutAsync(int id, MnnSave mnnSave, CancellationToken cancellationToken)
    {
        var mnnEntity = await _context.MnnEntities.FirstOrDefaultAsync(x => x.Id == id, cancellationToken);
        if (mnnEntity == null)
            throw new InvalidOperationException($"Запись с идентификатором = {id} - не существует");
        // Copies the DTO onto the tracked entity, so SaveChangesAsync writes only the changed
        // columns.
        _mapper.Map(mnnSave, mnnEntity);
        await _context.SaveChangesAsync(cancellationToken);

        await _misEntityService.ExecuteRelatedProtocolsAsync("mnn", id, "U");

        return new SaveResponse { Id = id };
    }

    public async Task DeleteByIdAsync(int id, CancellationToken cancellationToken)
    {
        var mnnEntity = await _context.MnnEntities.FirstOrDefaultAsync(x => x.Id == id, cancellationToken) ?? throw new InvalidOperationException($"Запись с идентификатором = {id} - не существует");
        _context.MnnEntities.Remove(mnnEntity);
        await _context.SaveChangesAsync(cancellationToken);

        await _misEntityService.ExecuteRelatedProtocolsAsync("mnn", id, "D");
    }
}
