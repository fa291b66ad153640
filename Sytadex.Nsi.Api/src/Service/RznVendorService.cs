/*
 * Returns a paged list of vendor records from the database, mapped to short DTOs and optionally
 * narrowed by a search term. The total count is taken after filtering but before sorting and
 * paging. This lets the page details report every matching row, not just the returned page.
 */
using AutoMapper;
using Sytadex.Nsi.Api.Model;
using Sytadex.Nsi.Api.Model.Domain;
using Sytadex.Nsi.Api.Model.Dto.RznVendor;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Dto;
using Microsoft.EntityFrameworkCore;

namespace Sytadex.Nsi.Api.Service;

public class RznVendorService(
	MainNsiDbContext context,
	MisEntityService misEntityService,
	IMapper mapper)
{
	private readonly MainNsiDbContext context = context;
	private readonly MisEntityService misEntityService = misEntityService;
	private readonly IMapper mapper = mapper;

	public async Task<PageList<RznVendorShort>> ListShortAsync(TermBaseJournalFilter request, CancellationToken cancellationToken)
	{
		// Only rows with a positive Id are listed.
		var queryItems = context.RznVendorEntities.Where(x => x.Id > 0);

		if (!string.IsNullOrWhiteSpace(request.Term))
		{
			// The term matches as a case-insensitive substring of Code, Name or Inn. Blank fields
			// are skipped, so ToLower is never called on a null.
			queryItems = queryItems
					.Where(x =>
						(!string.IsNullOrWhiteSpace(x.Code) && x.Code.ToLower().Contains(request.Term.ToLower())) ||
						(!string.IsNullOrWhiteSpace(x.Name) && x.Name.ToLower().Contains(request.Term.ToLower())) ||
						(!string.IsNullOrWhiteSpace(x.Inn) && x.Inn.ToLower().Contains(request.Term.ToLower())));
		}
		var totalCount = await queryItems.CountAsync(cancellationToken);
		queryItems = queryItems.SortAndPagging(request);

		var items = await queryItems.ToListAsync(cancellationToken);

		// Items is a lazy Select over the loaded list, so each row is mapped when the caller
		// enumerates it.
		var result = new PageList<RznVendorShort>
		{
			Items = items.Select((x) =>
			{
				return mapper.Map<RznVendorShort>(x);
			}),
			Page = new PageListDetail
			{
				TotalCount = totalCount,
				PageNumber = request.PageNumber,
				PageSize = request.PageSize
			}
		};

		return result;
	}
}
