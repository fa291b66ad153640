/*
 * Reads and writes AthEntities records through EF Core, with AutoMapper converting between
 * entities and the Ath and AthSave shapes. When a parent id is given, each write copies that
 * parent's Code into ParentCode. It then saves, and only after that calls
 * misEntityService.ExecuteRelatedProtocolsAsync with "ath", the record id and a one-letter code
 * for the kind of change. Listing filters by term, counts the matches, then sorts and pages.
 */
using AutoMapper;
using Sytadex.Nsi.Api.Model;
using Sytadex.Nsi.Api.Model.Domain;
using Sytadex.Nsi.Api.Model.Dto.Ath;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.MisRefbook;
using Microsoft.EntityFrameworkCore;

namespace Sytadex.Nsi.Api.Service;

public class AthService(
    MainNsiDbContext context,
    IMapper mapper,
    MisEntityService misEntityService)
{
    /// <summary>
    /// Returns one page of records with their parent loaded. The term matches Name or Code as a
    /// case-insensitive substring, so Term "12" matches a Name "A12B", and any % or _ in the term
    /// act as pattern wildcards.
    /// </summary>
    public async Task<PageListAthView> ListViewAsync(MisRefbookRequest misRefbookRequest,
        CancellationToken cancellationToken)
    {
        IQueryable<AthEntity> queryItems = context.AthEntities.Include(x => x.AthParent).AsQueryable();
        if (!string.IsNullOrWhiteSpace(misRefbookRequest.Term))
        {
            queryItems = queryItems
                .Where(x => EF.Functions.ILike(x.Name, string.Format("%{0}%", misRefbookRequest.Term)) ||
                            EF.Functions.ILike(x.Code, string.Format("%{0}%", misRefbookRequest.Term)));
        }

        // Counted before SortAndPagging, so TotalCount covers every match and not just the
        // returned page.
        int total = await queryItems.CountAsync(cancellationToken);
        queryItems = queryItems.SortAndPagging(misRefbookRequest);
        List<AthEntity> items = await queryItems.ToListAsync(cancellationToken);

        return new PageListAthView
        {
            Items = items.Select(x => mapper.Map<Ath>(x)),
            Page = new PageListDetail
            {
                TotalCount = total,
                PageNumber = misRefbookRequest.PageNumber,
                PageSize = misRefbookRequest.PageSize,
            },
        };
    }

    public async Task<Ath> GetByIdAsync(int id, CancellationToken cancellationToken)
    {
        AthEntity item =
            await context.AthEntities.Include(x => x.AthParent).FirstOrDefaultAsync(x => x.Id == id, cancellationToken);

        return mapper.Map<Ath>(item);
    }

    public async Task<SaveResponse> PostAsync(AthSave athSave, CancellationToken cancellationToken)
    {
        AthEntity ath = mapper.Map<AthEntity>(athSave);

        // A parent id with no matching row is not an error; ParentCode is simply set to null.
        if (athSave.AthParentId.HasValue)
        {
            AthEntity? athParent = await context.AthEntities.FirstOrDefaultAsync(x => x.Id == athSave.AthParentId, cancellationToken);
            ath.ParentCode = athParent?.Code;
        }


        await context.AthEntities.AddAsync(ath, cancellationToken);

        // Saved before the protocol call so ath.Id holds the stored key. The follow-up gets
        // CancellationToken.None, so a cancelled request cannot stop it once the row is written.
        await context.SaveChangesAsync(cancellationToken);
        await misEntityService.ExecuteRelatedProtocolsAsync("ath", ath.Id, "I", CancellationToken.None);
        return new SaveResponse { Id = ath.Id };
    }

    public async Task<SaveResponse> PutAsync(int id, AthSave athSave, CancellationToken cancellationToken)
    {
        AthEntity ath = await context.AthEntities.FirstOrDefaultAsync(x => x.Id == id, cancellationToken) ?? throw new InvalidOperationException($"Запись с идентификатором = {id} - не существует");

        // The parent lookup and self-reference check run only when the parent id changes. Clearing
        // the parent finds no row and sets ParentCode to null.
        if (ath.AthParentId != athSave.AthParentId)
        {
            if (athSave.AthParentId == ath.Id)
            {
                throw new Exception("Запись не может ссылаться сама на себя в качестве родительской записи");
            }

            AthEntity? athParent = await context.AthEntities.FirstOrDefaultAsync(x => x.Id == athSave.AthParentId, cancellationToken);
            ath.ParentCode = athParent?.Code;
        }

        // Copies the incoming fields onto the tracked entity, so SaveChangesAsync writes the
        // changed values.
        mapper.Map(athSave, ath);


        await context.SaveChangesAsync(cancellationToken);
        await misEntityService.ExecuteRelatedProtocolsAsync("ath", id, "U", CancellationToken.None);
        return new SaveResponse { Id = id };
    }

    /// <summary>
    /// Throws InvalidOperationException for an unknown id; otherwise removes the row, saves, then
    /// runs the related protocols with "D".
    /// </summary>
    public async Task DeleteByIdAsync(int id, CancellationToken cancellationToken)
    {
        AthEntity ath = await context.AthEntities.FirstOrDefaultAsync(x => x.Id == id, cancellationToken) ?? throw new InvalidOperationException($"Запись с идентификатором = {id} - не существует");

        context.AthEntities.Remove(ath);

        await context.SaveChangesAsync(cancellationToken);
        await misEntityService.ExecuteRelatedProtocolsAsync("ath", id, "D", CancellationToken.None);
    }
}
