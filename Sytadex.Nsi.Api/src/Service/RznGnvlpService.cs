/*
 * Returns a paged list of RznGnvlp rows mapped to RznGnvlpShort. Only rows with a positive Id are
 * used, and an optional term keeps rows whose TrnName or MnnName contains it, ignoring case. The
 * total count is taken on the filtered query before SortAndPagging, so it reports all matches,
 * while only the page is loaded and mapped.
 */
using Sytadex.Nsi.Api.Extensions;
using Sytadex.Nsi.Api.Model;
using Sytadex.Nsi.Api.Model.Domain;
using Sytadex.Nsi.Api.Model.Dto.RznGnvlp;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Dto;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Sytadex.Nsi.Api.Service
{
    public class RznGnvlpService
    {
        private readonly MainNsiDbContext context;
        private readonly MisEntityService misEntityService;
        private readonly IMapper mapper;

        public RznGnvlpService(MainNsiDbContext context, MisEntityService misEntityService, IMapper mapper)
        {
            this.context = context;
            this.misEntityService = misEntityService;
            this.mapper = mapper;
        }

        public async Task<PageList<RznGnvlpShort>> ListAsync(TermBaseJournalFilter request, CancellationToken cancellationToken)
        {
            var queryItems = context.RznGnvlpEntities.Where(x => x.Id > 0);
            if (!string.IsNullOrWhiteSpace(request.Term))
            {
                // Either name may match: term "para" keeps a row whose MnnName contains
                // "Paracetamol" even when TrnName is blank, since a blank name just fails its own
                // half of the OR.
                queryItems = queryItems.Where(x => (!string.IsNullOrWhiteSpace(x.TrnName) && x.TrnName.ToLower().Contains(request.Term.ToLower())) || 
                (!string.IsNullOrWhiteSpace(x.MnnName) && x.MnnName.ToLower().Contains(request.Term.ToLower())));
            }

            // With 120 matching rows and PageSize 25, TotalCount is 120 while Items holds only the
            // rows for the requested page.
            var totalCount = await queryItems.CountAsync(cancellationToken);
            queryItems = queryItems
                .SortAndPagging(request);

            var items = await queryItems.ToListAsync(cancellationToken);

            var pageList = new PageList<RznGnvlpShort>()
            {
                Items = items.Select(x =>
                {
                    // Each entity is mapped to the short DTO lazily, only when Items is
                    // enumerated.
                    return mapper.Map<RznGnvlpShort>(x);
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
