/*
 * Serves a paged, optionally term-filtered list of bid states. It queries the EF Core context,
 * counts the matches before paging, loads one page, and maps each entity to a short DTO through
 * AutoMapper.
 */
using AutoMapper;
using Sytadex.Mis.Core.Dto.Base.Journal;
using Sytadex.Nsi.Api.Model;
using Sytadex.Nsi.Api.Model.Domain;
using Sytadex.Nsi.Api.Model.Dto.BidState;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Dto;
using Microsoft.EntityFrameworkCore;

namespace Sytadex.Nsi.Api.Service
{
    public class BidStateService
    {
        private readonly MainNsiDbContext context;

        private readonly IMapper mapper;

        public BidStateService(MainNsiDbContext context, IMapper mapper)
        {
            this.context = context;
            this.mapper = mapper;
        }
        public async Task<PageList<BidStateShort>> GetBidStates(TermBaseJournalFilter termBaseJournalFilter, CancellationToken cancellationToken)
        {
            // Only rows with a positive Id are listed.
            var queryItems = context.BidStateEntities.Where(x => x.Id > 0);
            // A null, empty or whitespace term skips the name filter.
            if (!string.IsNullOrWhiteSpace(termBaseJournalFilter.Term))
            {
                // Lowering both sides makes the substring match case-insensitive.
                queryItems = queryItems.Where(x => x.Name.ToLower()
                    .Contains(termBaseJournalFilter.Term.ToLower()));
            }
            // The count is taken before SortAndPagging, so TotalCount covers every match. For
            // example, 45 matches with page size 20 give TotalCount 45 but at most 20 items.
            var totalCount = await queryItems.CountAsync(cancellationToken);
            queryItems = queryItems.SortAndPagging(termBaseJournalFilter);

            var items = await queryItems.ToListAsync(cancellationToken);

            // The page number and size are echoed from the filter as sent.
            var result = new PageList<BidStateShort>
            {
                Items = items.Select(x => mapper.Map<BidStateShort>(x)),
                Page = new PageListDetail
                {
                    TotalCount = totalCount,
                    PageNumber = termBaseJournalFilter.PageNumber,
                    PageSize = termBaseJournalFilter.PageSize,
                }
            };
            return result;
        }
    }
}
