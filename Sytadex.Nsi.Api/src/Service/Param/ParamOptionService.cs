/*
 * Serves parameter options: a filtered, counted and paged list, creation, update, and lookup of a
 * reference entry in a table chosen by document type. Create and update first save through the EF
 * context. They then call ExecuteRelatedProtocolsAsync with "param_option", the record id and
 * action "I" or "U". The reference lookup builds its SQL from the type's schema, table and column
 * codes.
 */
using AutoMapper;
using Sytadex.DataModels.Common.Model;
using Sytadex.Nsi.Api.Model;
using Sytadex.Nsi.Api.Model.Domain.Param;
using Sytadex.Nsi.Api.Model.Domain.RefDocType;
using Sytadex.Nsi.Api.Model.Dto.Prm.ParamOption;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Dto;
using Microsoft.EntityFrameworkCore;
using SaveResponse = Sytadex.Nsi.Dto.SaveResponse;

namespace Sytadex.Nsi.Api.Service.Param;

public class ParamOptionService(MainNsiDbContext context, IMapper mapper, MisEntityService misEntityService)
{
    private readonly MainNsiDbContext _context = context;

    private readonly IMapper _mapper = mapper;

    private readonly MisEntityService _misEntityService = misEntityService;

    public async Task<PageList<ParamOptionView>> ListAsync(ParamOptionViewFilter filter, CancellationToken cancellationToken)
    {
        IQueryable<ParamOptionEntity> q = _context.ParamOptionEntities.AsQueryable();
        // Keeps rows valid today, with Begin inclusive and End exclusive; an option whose End
        // equals today is dropped.
        if (filter.OnlyActual is true)
        {
            q = q.Where(q => q.Begin <= DateOnly.FromDateTime(DateTime.Today) && q.End > DateOnly.FromDateTime(DateTime.Today));
        }
        if (filter.ParamId is not null)
        {
            q = q.Where(x => x.ParamId == filter.ParamId);
        }
        if (!string.IsNullOrWhiteSpace(filter.Term))
        {
            // ILike makes the match case-insensitive, and the % wrapping matches the term anywhere
            // in the name or code.
            q = q.Where(x =>
                EF.Functions.ILike(x.Name, string.Format("%{0}%", filter.Term)) ||
                EF.Functions.ILike(x.Code, string.Format("%{0}%", filter.Term)));
        }

        // Counted before sorting and paging, so TotalCount covers every filtered row rather than
        // only the returned page.
        var totalCount = await q.CountAsync(cancellationToken);

        q = q.SortAndPagging(filter);

        var items = await q.ToListAsync(cancellationToken);

        var result = new PageList<ParamOptionView>
        {
            Items = items.Select(x => _mapper.Map<ParamOptionView>(x)),
            Page = new PageListDetail
            {
                TotalCount = totalCount,
                PageNumber = filter.PageNumber,
                PageSize = filter.PageSize,
            },
        };

        return result;
    }

    public async Task<SaveResponse> PostAsync(ParamOptionSave paramOptionSave, CancellationToken cancellationToken)
    {
        // Code uniqueness is checked across all options, whatever their ParamId; a duplicate
        // throws before anything is added.
        var exists = await _context.ParamOptionEntities.AnyAsync(p => p.Code == paramOptionSave.Code, cancellationToken);

        if (exists)
        {
            throw new InvalidOperationException($"Запись с кодом '{paramOptionSave.Code}' уже существует");
        }

        var paramOption = _mapper.Map<ParamOptionEntity>(paramOptionSave);
        await _context.ParamOptionEntities.AddAsync(paramOption, cancellationToken);
        // Protocols run only after the save succeeds; if SaveChangesAsync throws, none are
        // executed.
        await _context.SaveChangesAsync(cancellationToken);
        await _misEntityService.ExecuteRelatedProtocolsAsync("param_option", paramOption.Id, action: "I");
        SaveResponse res = new() { Id = paramOption.Id };
        return res;
    }

    public async Task<SaveResponse> PutAsync(int id, ParamOptionSave paramOptionSave, CancellationToken cancellationToken)
    {
        // An unknown id throws; unlike PostAsync, code uniqueness is not rechecked here.
        ParamOptionEntity paramOption = await _context.ParamOptionEntities.FirstOrDefaultAsync(x => x.Id == id, cancellationToken) ?? throw new InvalidOperationException($"Запись с идентификатором = {id} - не существует");
        // Mapping onto the tracked entity lets SaveChangesAsync persist the changed fields.
        _mapper.Map(paramOptionSave, paramOption);
        await _context.SaveChangesAsync(cancellationToken);

        await _misEntityService.ExecuteRelatedProtocolsAsync("param_option", id, action: "U");
        SaveResponse res = new() { Id = id };
        return res;
    }

    public async Task<BaseNameCode> GetRefValueAsync(Guid typeGuid, Guid entryGuid, CancellationToken cancellationToken)
    {
        // The type row supplies the schema (DomainCode), the table (DataTableCode) and the lookup
        // column; the id column is the table code plus "_id".
        SrcDocTypeEntity type = await _context.SrcDocTypeEntities.Where(s => s.Guid == typeGuid).FirstOrDefaultAsync(cancellationToken) ?? throw new InvalidOperationException($"Тип документа с идентификатором = {typeGuid} - не существует");
        string sql = $@"
            select {type.DataTableCode}_id, code, name
            from {type.DomainCode}.{type.DataTableCode}
            where {type.DataTableColumnCode} = '{entryGuid}'";

        // Columns are read by position: 0 as the integer id, 1 as code and 2 as name.
        var item = _context.RawSqlQuery(sql, x => new BaseNameCode()
        { 
            Id = x.GetInt32(0),
            Code = x.GetString(1),
            Name = x.GetString(2)
        }, cancellationToken).FirstOrDefault();

        // When no row matches, an empty BaseNameCode is returned instead of null.
        return item ?? new BaseNameCode();
    }
}
