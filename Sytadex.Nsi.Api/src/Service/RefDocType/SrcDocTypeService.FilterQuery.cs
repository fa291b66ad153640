using Sytadex.Nsi.Api.Model.Domain.RefDocType;
using Sytadex.Nsi.Api.Model.Dto.RefDocType;
using Sytadex.Nsi.Application.Extensions;
using Microsoft.EntityFrameworkCore;

namespace Sytadex.Nsi.Api.Service.RefDocType;

public partial class SrcDocTypeService
{
    /// <summary>
    /// Выбрать типы документа-источника по критериям фильтра с сортировкой и страничным выводом.
    /// </summary>
    /// <param name="filter">критерии поиска</param>
    /// <param name="cancellationToken"></param>
    private async Task<List<SrcDocTypeEntity>> FilterQueryAsync(SrcDocTypeFilter filter, CancellationToken cancellationToken)
    {
        IQueryable<SrcDocTypeEntity> query = context.SrcDocTypeEntities.AsQueryable();

        if (!string.IsNullOrWhiteSpace(filter.Term))
        {
            // Case-insensitive substring match on the name.
            query = query.Where(x => EF.Functions.ILike(x.Name, string.Format("%{0}%", filter.Term)));
        }

        if (!string.IsNullOrWhiteSpace(filter.DataTableCode))
        {
            query = query.Where(x => x.DataTableCode == filter.DataTableCode);
        }

        if (!string.IsNullOrWhiteSpace(filter.DataTableColumnCode))
        {
            query = query.Where(x => x.DataTableColumnCode == filter.DataTableColumnCode);
        }

        // An empty array excludes nothing, the same as null.
        if (filter.ExcludedGuids is { Length: > 0 })
        {
            query = query.Where(x => !filter.ExcludedGuids.Contains(x.Guid));
        }

        query = query.SortAndPagging(filter);

        return await query.ToListAsync(cancellationToken);
    }
}
