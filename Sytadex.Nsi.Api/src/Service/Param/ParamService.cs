/*
 * Reads, lists, creates and updates parameter records through an Entity Framework context,
 * converting between entities and DTOs with AutoMapper. Reads eagerly load related lookups such as
 * data type, parameter type and vital parameter, so the mapped DTO carries them. Writes save first
 * and only then call the MIS entity service with the "param" entity name and the record's id, so
 * the related protocols run after the row is stored.
 */
using AutoMapper;
using Sytadex.Nsi.Api.Model;
using Sytadex.Nsi.Api.Model.Domain.Param;
using Sytadex.Nsi.Api.Model.Dto.Prm.Param;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Dto;
using Microsoft.EntityFrameworkCore;

namespace Sytadex.Nsi.Api.Service.Param;

public class ParamService
{
  private readonly MainNsiDbContext _context;
  private readonly IMapper _mapper;
  private readonly MisEntityService _misEntityService;

  public ParamService(MainNsiDbContext context, IMapper mapper, MisEntityService misEntityService)
  {
    _context = context;
    _mapper = mapper;
    _misEntityService = misEntityService;
  }

  public async Task<Model.Dto.Prm.Param.Param> GetByIdAsync(
    int id,
    CancellationToken cancellationToken)
  {
    // When no row has this id, FirstOrDefaultAsync yields null, and that null is what gets passed
    // to the mapper.
    var paramEntity = await _context.ParamEntities
      .Include(x => x.NsiDataType)
      .Include(x => x.ParamType)
      .Include(x => x.Unit)
      .Include(x => x.SrcDocType)
      .Include(x => x.VitalParam)
      .FirstOrDefaultAsync(x => x.Id == id, cancellationToken);

    return _mapper.Map<Model.Dto.Prm.Param.Param>(paramEntity);
  }

  public async Task<PageList<ParamView>> ListAsync(
    ParamViewFilter filter,
    CancellationToken cancellationToken)
  {
    var query = _context.ParamEntities
      .Include(x => x.NsiDataType)
      .Include(x => x.ParamType)
      .Include(x => x.VitalParam);

    // Each filter below narrows the query only when its value is set, so a filter with none set
    // counts and pages every parameter.
    var includedParamsQuery = query
      .Include(x => x.ParamGroupContent)
      .AsQueryable();
    
    if (filter.ParamGroupId.HasValue)
      includedParamsQuery = includedParamsQuery.Where(p => p.ParamGroupContent.Any(x => x.ParamGroupId == filter.ParamGroupId));

    if (filter.VitalParamId.HasValue)
      includedParamsQuery = includedParamsQuery.Where(x => x.VitalParamId == filter.VitalParamId);

    // ILike is a case-insensitive LIKE, and wrapping the term in % makes it a substring match on
    // name or code: the term "glu" matches the name "Glucose" or the code "GLU01".
    if (!string.IsNullOrWhiteSpace(filter.Term))
      includedParamsQuery = includedParamsQuery.Where(x =>
        EF.Functions.ILike(x.Name, string.Format("%{0}%", filter.Term)) ||
        EF.Functions.ILike(x.Code, string.Format("%{0}%", filter.Term)));

    // The count is taken before sorting and paging, so TotalCount covers all filtered rows, not
    // just the returned page.
    var totalCount = await includedParamsQuery.CountAsync(cancellationToken);

    includedParamsQuery = includedParamsQuery.SortAndPagging(filter);

    var paramItemEntities = await includedParamsQuery.ToListAsync(cancellationToken);

    return new PageList<ParamView>
    {
      Items = paramItemEntities.Select(x => _mapper.Map<ParamView>(x)),
      Page = new PageListDetail
      {
        TotalCount = totalCount,
        PageNumber = filter.PageNumber,
        PageSize = filter.PageSize
      }
    };
  }

  public async Task<SaveResponse> PostAsync(ParamSave paramSave, CancellationToken cancellationToken)
  {
    // Проверяем, нет ли уже записи с таким кодом
    var exists = await _context.ParamEntities
      .AnyAsync(p => p.Code == paramSave.Code, cancellationToken);
    // A duplicate code is rejected before anything is added to the context.
    if (exists)
    {
      throw new InvalidOperationException($"Запись с кодом '{paramSave.Code}' уже существует");
    }

    var param = _mapper.Map<ParamEntity>(paramSave);

    await _context.ParamEntities.AddAsync(param, cancellationToken);
    // Saving here is what assigns param.Id, which both the protocol call and the response need.
    await _context.SaveChangesAsync(cancellationToken);

    await _misEntityService.ExecuteRelatedProtocolsAsync("param", param.Id, "I");

    return new SaveResponse()
    {
      Id = param.Id
    };
  }

  public async Task<SaveResponse> PutAsync(
    int id, ParamSave paramSave,
    CancellationToken cancellationToken)
  {
    var param = await _context.ParamEntities
      .FirstOrDefaultAsync(x => x.Id == id, cancellationToken);
    if (param == null)
    {
      throw new InvalidOperationException($"Запись с идентификатором = {id} - не существует");
    }

    // Mapping onto the tracked entity lets SaveChangesAsync update the existing row's changed
    // columns instead of inserting a new row.
    _mapper.Map(paramSave, param);

    await _context.SaveChangesAsync(cancellationToken);

    // This passes the "U" marker, where the create path passes "I".
    await _misEntityService.ExecuteRelatedProtocolsAsync("param", id, "U");

    return new SaveResponse()
    {
      Id = id
    };
  }
}
