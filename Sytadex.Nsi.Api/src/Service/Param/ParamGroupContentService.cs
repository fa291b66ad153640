/*
 * Lists, creates and updates the links between a parameter and a group, using the EF Core context
 * for storage and AutoMapper to convert between entities and DTOs. ListAsync filters the query,
 * counts the matching rows, then sorts and pages them, so the page details report the full
 * filtered total. PostAsync and PutAsync each save their change before calling
 * ExecuteRelatedProtocolsAsync with the table name, the row id and an operation code: "I" after an
 * insert, "U" after an update.
 */
using AutoMapper;
using Sytadex.Nsi.Api.Model;
using Sytadex.Nsi.Api.Model.Domain.Param;
using Sytadex.Nsi.Api.Model.Dto.Prm.ParamGroupContent;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Dto;
using Microsoft.EntityFrameworkCore;

namespace Sytadex.Nsi.Api.Service.Param;

/// <summary>
/// Сервис для работы с группами показателей.
/// </summary>
public class ParamGroupContentService(MainNsiDbContext context, IMapper mapper, MisEntityService misEntityService)
{
    /// <summary>
    /// Получить список показателей группы.
    /// </summary>
    public async Task<PageList<ParamGroupContentView>> ListAsync(ParamGroupContentViewFilter filter, CancellationToken cancellationToken)
    {
        // Param and its VitalParam are loaded eagerly, so they are filled in on the returned
        // entities when those are mapped.
        var queryItems = context.ParamGroupContentEntities
            .Include(x => x.Param)
                .ThenInclude(p => p.VitalParam)
            .AsQueryable();

        // A null ParamGroupId applies no group filter, so links from every group are listed.
        if(filter.ParamGroupId != null)
        {
            queryItems = queryItems.Where(x => x.ParamGroupId == filter.ParamGroupId);
        }


        if(!string.IsNullOrWhiteSpace(filter.Term))
        {
            // ILike is a case-insensitive LIKE, and wrapping the term in % makes it a substring
            // match: the term "pulse" matches a parameter named "Heart Pulse Rate".
            queryItems = queryItems.Where(x => EF.Functions.ILike(x.Param.Name, string.Format("%{0}%", filter.Term)) );
        }

        // The count is taken before SortAndPagging, so TotalCount covers all filtered rows rather
        // than just the current page.
        var count = await queryItems.CountAsync(cancellationToken);
        queryItems = queryItems.SortAndPagging(filter);
        var items = await queryItems.ToListAsync(cancellationToken);

        var response = new PageList<ParamGroupContentView>
        {
            Items = items.Select(x => mapper.Map<ParamGroupContentView>(x)),
            Page = new PageListDetail
            {
                TotalCount = count,
                PageNumber = filter.PageNumber,
                PageSize = filter.PageSize
            }
        };

        return response;
    }

    /// <summary>
    /// Связать показатель с группой.
    /// </summary>
    public async Task<SaveResponse> PostAsync(ParamGroupContentSave paramGroupContentSave, CancellationToken cancellationToken)
    {
        var exists = await context.ParamGroupContentEntities
            .AnyAsync(p => p.ParamId == paramGroupContentSave.ParamId && p.ParamGroupId == paramGroupContentSave.ParamGroupId, cancellationToken);

        // Each (ParamId, ParamGroupId) pair may be linked only once, and a repeated pair raises an
        // exception instead of adding a second row.
        if(exists)
        {
            throw new InvalidOperationException(
                $"Связь между показателем '{paramGroupContentSave.ParamId}' " +
                $"и группой '{paramGroupContentSave.ParamGroupId}' уже существует");
        }
        
        var paramGroupContent = mapper.Map<ParamGroupContentEntity>(paramGroupContentSave);

        await context.ParamGroupContentEntities.AddAsync(paramGroupContent, cancellationToken);
        // Saving first lets the database assign paramGroupContent.Id, which is then passed to the
        // protocol call and returned.
        await context.SaveChangesAsync(cancellationToken);
        
        await misEntityService.ExecuteRelatedProtocolsAsync("param_group_content", paramGroupContent.Id, "I");
        
        return new SaveResponse
        {
            Id = paramGroupContent.Id
        };
    }

    /// <summary>
    /// Обновить показатель группы.
    /// </summary>
    public async Task<SaveResponse> PutAsync(int id, ParamGroupContentSave paramGroupContentSave, CancellationToken cancellationToken)
    {
        var paramGroupContent = await context.ParamGroupContentEntities.FirstOrDefaultAsync(x => x.Id == id, cancellationToken);

        if(paramGroupContent == null)
        {
            throw new InvalidOperationException($"Связь с идентификатором = {id} - не существует");
        }

        // Mapping onto the already tracked entity changes its properties in place, so
        // SaveChangesAsync writes them as an update.
        mapper.Map(paramGroupContentSave, paramGroupContent);
        await context.SaveChangesAsync(cancellationToken);

        await misEntityService.ExecuteRelatedProtocolsAsync("param_group_content", id, "U");
        return new SaveResponse
        {
            Id = id
        };
    }
}
