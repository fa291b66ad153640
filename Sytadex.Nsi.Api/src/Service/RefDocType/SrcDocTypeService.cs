using AutoMapper;
using Sytadex.Nsi.Api.Model;
using Sytadex.Nsi.Api.Model.Domain.RefDocType;
using Sytadex.Nsi.Api.Model.Dto.RefDocType;
using Sytadex.Nsi.Dto;
using Microsoft.EntityFrameworkCore;

namespace Sytadex.Nsi.Api.Service.RefDocType;

/// <summary>
/// Сервис для работы справочника типов документа-источника.
/// </summary>
public partial class SrcDocTypeService(MainNsiDbContext context, IMapper mapper)
{
    /// <summary>
    /// Получить типа документа-источника по идентификатору.
    /// </summary>
    /// <param name="guid"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public async Task<SrcDocType> GetByGuidAsync(Guid guid, CancellationToken cancellationToken)
    {
        // FirstOrDefaultAsync yields null when no row has this Guid, and that null goes to the
        // mapper as is.
        var entity = await context.SrcDocTypeEntities.FirstOrDefaultAsync(x => x.Guid == guid, cancellationToken);

        return mapper.Map<SrcDocType>(entity);
    }

    /// <summary>
    /// Получить коллекцию типов документа-источника
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <param name="filter">критерии поиска</param>
    public async Task<BaseList<SrcDocTypeShort>> ListShortAsync(SrcDocTypeFilter filter, CancellationToken cancellationToken)
    {
        // Filtering is done by FilterQueryAsync, and the result is mapped to short items without a
        // total count or paging details.
        var items = await FilterQueryAsync(filter, cancellationToken);
        var response = new BaseList<SrcDocTypeShort>
        {
            Items = items.Select(x => mapper.Map<SrcDocTypeShort>(x))
        };

        return response;
    }
}
