/*
 * Returns a paged list of Okato rows projected to the Okato DTO. Every request field that is set
 * adds its own Where clause, so the filters combine with AND and an empty request returns every
 * row with a positive Id. Term and OkatoCode are case-insensitive substring matches, while Level
 * and the subject, area, village and settlement codes must match exactly. The total count is taken
 * on the filtered query before sorting and paging, and only the page is loaded and mapped.
 */
using Sytadex.Nsi.Api.Extensions;
using Sytadex.Nsi.Api.Model;
using Sytadex.Nsi.Api.Model.Domain;
using Sytadex.Nsi.Api.Model.Dto.Okato;
using Sytadex.Nsi.Api.Model.Request;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Dto;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Sytadex.Nsi.Api.Service
{
    public class OkatoService
    {
        private readonly MainNsiDbContext context;
        private readonly MisEntityService misEntityService;
        private readonly IMapper mapper;


        public OkatoService(MainNsiDbContext context, MisEntityService misEntityService, IMapper mapper)
        {
            this.context = context;
            this.misEntityService = misEntityService;
            this.mapper = mapper;
        }

        public async Task<PageList<Model.Dto.Okato.Okato>> ListAsync(OkatoRequest request, CancellationToken cancellationToken)
        {
            // Rows with Id zero or below never appear in the list or in the total count.
            var queryItems = context.OkatoEntities.Where(x => x.Id > 0);
            if (!string.IsNullOrWhiteSpace(request.Term))
            {
                // Both sides are lowercased, so term "mos" matches a name "Moscow"; rows with a
                // blank name are dropped once a term is given.
                queryItems = queryItems.Where(x => !string.IsNullOrWhiteSpace(x.Name) && x.Name.ToLower().Contains(request.Term.ToLower()));
            }
            if (!string.IsNullOrWhiteSpace(request.OkatoCode))
            {
                // This is a substring match, so OkatoCode "45" also matches a row coded "45286".
                queryItems = queryItems.Where(x => !string.IsNullOrWhiteSpace(x.OkatoCode) && x.OkatoCode.ToLower().Contains(request.OkatoCode.ToLower()));
            }
            if (request.Level.HasValue)
            {
                // Level is nullable, so an unset Level adds no filter rather than matching rows
                // with no level.
                queryItems = queryItems.Where(x => x.Level == request.Level);
            }
            if (!string.IsNullOrWhiteSpace(request.SubjectCode))
            {
                // The code filters compare exact values, so a partial or differently cased code
                // matches nothing.
                queryItems = queryItems.Where(x => x.SubjectCode == request.SubjectCode);
            }
            if (!string.IsNullOrWhiteSpace(request.AreaCode))
            {
                queryItems = queryItems.Where(x => x.AreaCode == request.AreaCode);
            }
            if (!string.IsNullOrWhiteSpace(request.VillageCode))
            {
                queryItems = queryItems.Where(x => x.VillageCode == request.VillageCode);
            }
            if (!string.IsNullOrWhiteSpace(request.SettlementCode))
            {
                queryItems = queryItems.Where(x => x.SettlementCode == request.SettlementCode);
            }

            // Counting before SortAndPagging makes TotalCount cover every filtered row; with 53
            // matches and PageSize 20 it is still 53.
            var totalCount = await queryItems.CountAsync(cancellationToken);
            queryItems = queryItems
                .SortAndPagging(request);

            var items = await queryItems.ToListAsync(cancellationToken);

            var pageList = new PageList<Model.Dto.Okato.Okato>()
            {
                Items = items.Select(x =>
                {
                    // Mapping is deferred and runs on the already loaded page each time Items is
                    // enumerated.
                    return mapper.Map<Model.Dto.Okato.Okato>(x);
                }),
                Page = new PageListDetail
                {
                    TotalCount = totalCount,
                    PageNumber = request.PageNumber,
                    PageSize = request.PageSize
                }
            };
            return pageList;
        }
    }
}
