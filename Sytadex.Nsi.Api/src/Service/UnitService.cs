/*
 * Reads unit-of-measure records for a paged list and a short list. Both public methods call
 * FilterByUnitRequest, which builds the query, counts the matches and then sorts and pages them
 * using the same request.
 */
using AutoMapper;
using Sytadex.Nsi.Api.Model;
using Sytadex.Nsi.Api.Model.Domain;
using Sytadex.Nsi.Api.Model.Request;
using Sytadex.Nsi.Api.Model.Dto.Unit;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Dto;
using Microsoft.EntityFrameworkCore;
using Sytadex.Nsi.Application.Extensions;

namespace Sytadex.Nsi.Api.Service
{
    /// <summary>
    /// Методы справочника единиц измерения.
    /// </summary>
    public class UnitService
    {
        private readonly MainNsiDbContext context;
        private readonly MisEntityService misEntityService;
        private readonly IMapper mapper;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="context"></param>
        /// <param name="misEntityService"></param>
        /// <param name="mapper"></param>
        public UnitService(MainNsiDbContext context, MisEntityService misEntityService, IMapper mapper)
        {
            this.context = context;
            this.misEntityService = misEntityService;
            this.mapper = mapper;
        }

        /// <summary>
        /// Получить список единиц измерения.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<PageList<UnitShort>> ListAsync(UnitRequest request, CancellationToken cancellationToken)
        {
            (int count, List<UnitEntity> units) = await FilterByUnitRequest(request, cancellationToken);

            // TotalCount comes from the count taken before paging, while PageNumber and PageSize
            // are echoed back from the request.
            var response = new PageList<UnitShort>
            {
                Items = units.Select(x => mapper.Map<UnitShort>(x)),
                Page = new PageListDetail
                {
                    TotalCount = count,
                    PageNumber = request.PageNumber,
                    PageSize = request.PageSize
                }
            };
            return response;
        }

        /// <summary>
        /// The count is discarded, but the helper still applies SortAndPagging, so this list is a
        /// single page returned without page details.
        /// </summary>
        public async Task<BaseList<UnitShort>> ListShortAsync(UnitRequest request, CancellationToken cancellationToken)
        {
            (_, List<UnitEntity> units) = await FilterByUnitRequest(request, cancellationToken);

            var response = new BaseList<UnitShort>
            {
                Items = units.Select(x => mapper.Map<UnitShort>(x))
            };
            return response;
        }

        private async Task<(int count, List<UnitEntity> units)> FilterByUnitRequest(UnitRequest request, CancellationToken cancellationToken, bool filterByFullName = false)
        {
            // Rows with an Id of zero or below never appear in either list.
            var queryItems = context.UnitEntities.Where(x => x.Id > 0); // id no 0 for placeholder

            if (!string.IsNullOrWhiteSpace(request.Term))
            {
                // Both callers rely on the default filterByFullName of false, so only Name is
                // searched. Lowering both sides makes the match case-insensitive: the term "KG"
                // matches the name "kg".
                queryItems = queryItems.Where(x => filterByFullName ? x.FullName.ToLower().Contains(request.Term.ToLower())
                    : x.Name.ToLower().Contains(request.Term.ToLower()));
            }

            // Weight filters on Type "Масса" and Volume filters on Type "Объем". Any other value
            // adds no filter.
            if (request.UnitType.HasValue)
            {
                if (request.UnitType == UnitTypeEnum.Weight)
                    queryItems = queryItems.Where(x => x.Type == "Масса");
                else if (request.UnitType == UnitTypeEnum.Volume)
                    queryItems = queryItems.Where(x => x.Type == "Объем");
            }

            // The count is taken before paging, so it is the total of all filtered rows.
            var count = await queryItems.CountAsync(cancellationToken);
            queryItems = queryItems.SortAndPagging(request);
            var items = await queryItems.ToListAsync(cancellationToken);
            return (count, items);
        }
    }
}
