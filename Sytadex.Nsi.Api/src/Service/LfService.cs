/*
 * Handles listing, reading, creating, updating and deleting LF records in the main NSI database
 * context. Each write saves its changes first and only then calls ExecuteRelatedProtocolsAsync
 * with the entity name "lf", the record id and an operation letter ("I", "U" or "D"), so a save
 * that throws also skips the protocols. A new record's code comes from GenerateCode, not from the
 * incoming payload. Update and delete look the record up first and throw InvalidOperationException
 * when the id is not found.
 */
using AutoMapper;
using Sytadex.Nsi.Api.Model;
using Sytadex.Nsi.Api.Model.Domain;
using Sytadex.Nsi.Api.Model.Dto.Lf;
using Sytadex.Nsi.Api.Model.Request;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Dto;
using Microsoft.EntityFrameworkCore;


namespace Sytadex.Nsi.Api.Service;

public class LfService
{
    private readonly MainNsiDbContext context;
    private readonly MisEntityService misEntityService;
    private readonly IMapper mapper;

    public LfService(MainNsiDbContext context, MisEntityService misEntityService, IMapper mapper)
    {
        this.context = context;
        this.misEntityService = misEntityService;
        this.mapper = mapper;
    }

    #region Journal
    public async Task<PageListLf> ListAsync(LfRequest request, CancellationToken cancellationToken)
    {
        // Id > 0 seeds a base query for the optional filters and keeps zero or negative ids out of
        // the list.
        var queryItems = context.LfEntities.Where(x => 0 < x.Id);

        if (!string.IsNullOrWhiteSpace(request.Term))
        {
            // Term searches both Name and FullName ignoring case, so "tab" matches a record whose
            // FullName is "Tablets".
            queryItems = queryItems.Where(x => x.Name.ToLower().Contains(request.Term.ToLower()) || x.FullName.ToLower().Contains(request.Term.ToLower()));
        }

        if (!string.IsNullOrWhiteSpace(request.FullName))
        {
            // Unlike Term, FullName must match the whole value, only ignoring case.
            queryItems = queryItems.Where(x => x.FullName.ToLower() == request.FullName.ToLower());
        }

        if (!string.IsNullOrWhiteSpace(request.Code))
        {
            // Code is turned into text so a partial value matches, e.g. request "12" matches a
            // code whose text is "3125".
            queryItems = queryItems.Where(x => x.Code.ToString().ToLower().Contains(request.Code.ToLower()));
        }

        // Counted before paging so TotalCount covers every filtered row.
        var totalCount = await queryItems.CountAsync(cancellationToken);

        queryItems = queryItems.SortAndPagging(request);
        var list = await queryItems.ToListAsync(cancellationToken);

        return new PageListLf
        {
            Items = list.Select(x => mapper.Map<Model.Dto.Lf.Lf>(x)),
            Page = new PageListDetail()
            {
                TotalCount = totalCount,
                PageNumber = request.PageNumber,
                PageSize = request.PageSize
            }
        };
    }
    #endregion

        #region Lf

    public async Task<Model.Dto.Lf.Lf?> GetByIdAsync(int id, CancellationToken cancellationToken)
    {
        // No related data is loaded; a missing id yields null, which goes to the mapper unchanged.
        var lf = await context.LfEntities.FirstOrDefaultAsync(x => x.Id == id, cancellationToken);

        return mapper.Map<Model.Dto.Lf.Lf>(lf);
    }

    // ====================================================================
    // CREATE (POST)
    // ===================== ===============================================
    public async Task<SaveResponse> PostAsync(LfSave lfSave, CancellationToken cancellationToken)
    {
        var lf = mapper.Map<LfEntity>(lfSave);
        
        // A new code is always generated on the backend
        lf.Code = misEntityService.GenerateCode("lf");

        await context.LfEntities.AddAsync(lf, cancellationToken);
        // Saving before the protocol call means lf.Id is read after the record is stored, and that
        // value is both passed on and returned.
        await context.SaveChangesAsync(cancellationToken);
        
        // Trigger Protocol "I" (Insert)
        await misEntityService.ExecuteRelatedProtocolsAsync("lf", lf.Id, "I");

        return new SaveResponse
        {
            Id = lf.Id
        };
    }

    // ====================================================================
    // UPDATE (PUT)
    // ====================================================================
    public async Task<SaveResponse> PutAsync(int id, LfSave lfSave, CancellationToken cancellationToken)
    {

        var lf = await context.LfEntities.FirstOrDefaultAsync(x => x.Id == id, cancellationToken);
        if (lf == null)
        {
            // The message says the record with the given id does not exist.
            throw new InvalidOperationException($"Запись с идентификатором = {id} - не существует");
        }

        // Mapping onto the tracked entity changes it in place, so the following SaveChangesAsync
        // writes those changes.
        mapper.Map(lfSave, lf);

        await context.SaveChangesAsync(cancellationToken);
        
        // Trigger Protocol "U" (Update)
        await misEntityService.ExecuteRelatedProtocolsAsync("lf", id, "U");

        return new SaveResponse
        {
            Id = id
        };
    }

    // ====================================================================
    // DELETE (DELETE)
    // ====================================================================
    public async Task DeleteByIdAsync(int id, CancellationToken cancellationToken)
    {
        var lf = await context.LfEntities.FirstOrDefaultAsync(x => x.Id == id, cancellationToken);

        if (lf == null)
        {
            throw new InvalidOperationException($"Запись с идентификатором = {id} - не существует");
        }

        context.LfEntities.Remove(lf);
        // The protocol call below uses the id argument, since the entity has been removed by this
        // point.
        await context.SaveChangesAsync(cancellationToken);
        
        // Trigger Protocol "D" (Delete)
        await misEntityService.ExecuteRelatedProtocolsAsync("lf", id, "D");
    }

    #endregion
}
