/*
 * Manages export package groups stored through an Entity Framework context: a filtered, paged
 * list, a single group loaded with its linked refbooks, and create, update and delete. The save
 * methods turn the incoming refbook ids into join entities (ExportPackageGroupRefbookEntity) that
 * point back to the group, so the context writes the group and its links in one SaveChangesAsync
 * call. Listing narrows the query in FilterListQuery before the base class pages and maps it.
 * Deletion is refused while any export package still references the group.
 */
using Sytadex.Mis.Core.Common.Exceptions;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.ExportPackage;
using Microsoft.EntityFrameworkCore;
using AutoMapper;

namespace Sytadex.Nsi.Application.Service;

public class ExportPackageGroupService : ListService
{
  private readonly NsiDbContext _context;
  
  public ExportPackageGroupService(NsiDbContext context, IMapper mapper) : base(mapper)
  {
    _context = context;
  }
  
  /// <summary>
  /// The query stays unexecuted until PageListAsync from the base class runs it, so the filter and
  /// paging become part of one database query.
  /// </summary>
  public async Task<PageList<ExportPackageGroupView>> ListViewAsync(ExportPackageGroupRequest exportPackageGroupRequest, CancellationToken cancellationToken)
  {
    var queryItems = _context.ExportPackageGroups.AsQueryable();
    queryItems = FilterListQuery(queryItems, exportPackageGroupRequest);     
    return await PageListAsync<ExportPackageGroupView, ExportPackageGroupEntity>(queryItems, exportPackageGroupRequest,
      cancellationToken);
  }

  public async Task<ExportPackageGroup> GetByIdAsync(int exportPackageGroupId, CancellationToken cancellationToken)
  {
    // Loads the join rows and, through them, each Refbook, so the mapped result carries the linked
    // refbooks.
    var exportPackageGroup = await _context.ExportPackageGroups
      .Include(x => x.ExportPackageGroupRefbooks)
      .ThenInclude(x => x.Refbook)
      .FirstOrDefaultAsync(x=> x.Id == exportPackageGroupId, cancellationToken);
    return _mapper.Map<ExportPackageGroup>(exportPackageGroup);
  }
  
  public async Task<SaveResponse> PostAsync(ExportPackageGroupSave exportPackageGroup, CancellationToken cancellationToken)
  {
    var exportPackageGroupEntity = _mapper.Map<ExportPackageGroupEntity>(exportPackageGroup);
    // Each link references the new group object rather than an id, because the group's Id exists
    // only after saving; Entity Framework fills in the foreign key on insert.
    exportPackageGroupEntity.ExportPackageGroupRefbooks = exportPackageGroup.RefbookIds.Select(x =>
    {
      return new ExportPackageGroupRefbookEntity()
      {
        ExportPackageGroup = exportPackageGroupEntity,
        RefbookId = x
      };
    }).ToList();
    await _context.ExportPackageGroups.AddAsync(exportPackageGroupEntity, cancellationToken);
    await _context.SaveChangesAsync(cancellationToken);
    // Id is the value the database generated during SaveChangesAsync.
    return new SaveResponse()
    {
      Id = exportPackageGroupEntity.Id
    };
  }

  public async Task<SaveResponse> PutAsync(int exportPackageGroupId, ExportPackageGroupSave exportPackageGroup, CancellationToken cancellationToken)
  {
    var exportPackageGroupEntity = await _context.ExportPackageGroups
      .Include(x => x.ExportPackageGroupRefbooks)
      .FirstOrDefaultAsync(x => x.Id == exportPackageGroupId);
    exportPackageGroupEntity.Name = exportPackageGroup.Name;
    // Existing links are filtered before new ones are added, so the Any check below sees only the
    // links being kept. With links {1,2} and requested {2,3}, the link to 2 is kept, 3 is added,
    // and 1 leaves the collection.
    exportPackageGroupEntity.ExportPackageGroupRefbooks = exportPackageGroupEntity.ExportPackageGroupRefbooks
      .Where(x => exportPackageGroup.RefbookIds.Contains(x.RefbookId)).ToList();
    exportPackageGroupEntity.ExportPackageGroupRefbooks.AddRange(exportPackageGroup
      .RefbookIds.Where(x=>!exportPackageGroupEntity.ExportPackageGroupRefbooks.Any(t=>t.RefbookId == x))
      .Select(x=>new ExportPackageGroupRefbookEntity()
    {
      RefbookId = x,
      ExportPackageGroup = exportPackageGroupEntity,
      ExportPackageGroupId = exportPackageGroupEntity.Id
    }));
    _context.ExportPackageGroups.Update(exportPackageGroupEntity);
    await _context.SaveChangesAsync(cancellationToken);
    
    return new SaveResponse()
    {
      Id = exportPackageGroupEntity.Id
    };
  }
  
  public async Task DeleteAsync(int exportPackageGroupId, CancellationToken cancellationToken)
  {
    var exportPackageGroup = await _context.ExportPackageGroups
      .FirstOrDefaultAsync(x=> x.Id == exportPackageGroupId);
    // The referencing check runs before Remove, so a group that still holds packages is never
    // removed.
    if (_context.ExportPackages.Any(x => x.ExportPackageGroupId == exportPackageGroupId))
    {
      throw new DomainException($"В группе есть пакет");
    }
    
    _context.ExportPackageGroups.Remove(exportPackageGroup);
    await _context.SaveChangesAsync(cancellationToken);
  }
  
  private IQueryable<ExportPackageGroupEntity> FilterListQuery(IQueryable<ExportPackageGroupEntity> queryItems, ExportPackageGroupRequest exportPackageGroupRequest)
  {    
    // An empty or whitespace term leaves the query unfiltered. Otherwise ILike does a
    // case-insensitive match of the term anywhere within Name.
    if (!string.IsNullOrWhiteSpace(exportPackageGroupRequest.Term))
    {
      queryItems = queryItems.Where(x => EF.Functions.ILike(x.Name, $"%{exportPackageGroupRequest.Term}%"));
    }
    return queryItems;
  }
}
