/*
 * Serves read-only queries over KLP records from the main NSI database context: a filtered, paged
 * journal list and a single-record lookup with its related references loaded. ListAsync builds one
 * IQueryable by appending a Where clause for each request field that is filled in, so all supplied
 * filters are combined with AND and nothing runs against the database until the count and the list
 * are executed. The total is counted before sorting and paging, so the page metadata reports every
 * match and not just the rows returned. Entities are turned into DTOs through AutoMapper.
 */
using AutoMapper;
using Sytadex.Nsi.Api.Model;
using Sytadex.Nsi.Api.Model.Domain;
using Sytadex.Nsi.Api.Model.Dto.Klp;
using Sytadex.Nsi.Api.Model.Request;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Dto;
using Microsoft.EntityFrameworkCore;


namespace Sytadex.Nsi.Api.Service;

public class KlpService
{
    private readonly MainNsiDbContext context;
    private readonly MisEntityService misEntityService;
    private readonly IMapper mapper;

    public KlpService(MainNsiDbContext context, MisEntityService misEntityService, IMapper mapper)
    {
        this.context = context;
        this.misEntityService = misEntityService;
        this.mapper = mapper;
    }

    #region Journal

    public async Task<PageList<KlpShort>> ListAsync(KlpRequest klpRequest, CancellationToken cancellationToken)
    {
        // Seeding the query with Id > 0 gives a base that every optional filter below can be
        // chained onto; rows with zero or negative ids never reach the journal.
        var queryItems = context.KlpEntities.Where(x => 0 < x.Id);

        if (!string.IsNullOrWhiteSpace(klpRequest.Code))
        {
            // Code is a plain substring match, while the text filters below lower-case both sides
            // to ignore case.
            queryItems = queryItems.Where(x => x.Code.Contains(klpRequest.Code));
        }  

        if (!string.IsNullOrWhiteSpace(klpRequest.Term))
        {
            // Lower-casing both sides makes the match case-insensitive, e.g. Term "asp" matches
            // Name "Aspirin".
            queryItems = queryItems.Where(x =>x.Name.ToLower().Contains(klpRequest.Term.ToLower()));
        }  

        if (!string.IsNullOrWhiteSpace(klpRequest.MnnName))
        {
            // Filtering through the Mnn navigation makes the query join the related table; this
            // name filter and the MnnId filter may both be given and must then both hold.
            queryItems = queryItems.Where(x =>x.Mnn.Name.ToLower().Contains(klpRequest.MnnName.ToLower()));
        }  

        if (klpRequest.MnnId.HasValue)
        {
            queryItems = queryItems.Where(x => x.MnnId == klpRequest.MnnId.Value);
        }  

        if (!string.IsNullOrWhiteSpace(klpRequest.TrnName))
        {
            queryItems = queryItems.Where(x =>x.Trn.Name.ToLower().Contains(klpRequest.TrnName.ToLower()));
        }  

        if (klpRequest.TrnId.HasValue)
        {
            queryItems = queryItems.Where(x => x.TrnId == klpRequest.TrnId.Value);
        }

        if (!string.IsNullOrWhiteSpace(klpRequest.LfName))
        {
            queryItems = queryItems.Where(x =>x.Lf.Name.ToLower().Contains(klpRequest.LfName.ToLower()));
        }  

        if (klpRequest.LfId.HasValue)
        {
            queryItems = queryItems.Where(x => x.LfId == klpRequest.LfId.Value);
        }

        if (klpRequest.LfCount.HasValue)
        {
            queryItems = queryItems.Where(x => x.LfCount == klpRequest.LfCount.Value);
        }  

        if (!string.IsNullOrWhiteSpace(klpRequest.ProducerName))
        {
            queryItems = queryItems.Where(x =>x.ManufacturerName.ToLower().Contains(klpRequest.ProducerName.ToLower()));
        }  

        if (!string.IsNullOrWhiteSpace(klpRequest.ProducerCountryName))
        {
            queryItems = queryItems.Where(x =>x.ManufacturerCountryName.ToLower().Contains(klpRequest.ProducerCountryName.ToLower()));
        }

        if (!string.IsNullOrWhiteSpace(klpRequest.DosageName))
        {
            queryItems = queryItems.Where(x =>x.DosageName.ToLower().Contains(klpRequest.DosageName.ToLower()));
        }

        if (!string.IsNullOrWhiteSpace(klpRequest.Pack1Name))
        {
            queryItems = queryItems.Where(x =>x.Pack1Name.ToLower().Contains(klpRequest.Pack1Name.ToLower()));
        }

        if (!string.IsNullOrWhiteSpace(klpRequest.Pack2Name))
        {
            queryItems = queryItems.Where(x =>x.Pack2Name.ToLower().Contains(klpRequest.Pack2Name.ToLower()));
        }

        if (klpRequest.DateEndMoreOrEqual.HasValue)
        {
            // Keeps records whose End falls on or after the requested date.
            queryItems = queryItems.Where(x => x.End >= klpRequest.DateEndMoreOrEqual);
        }

        // Counting here, after all filters but before paging, gives the full number of matches for
        // the page metadata.
        var totalCount = await queryItems.CountAsync(cancellationToken);

        // Must follow the count, since the returned query is limited to one page.
        queryItems = queryItems.SortAndPagging(klpRequest);

        var list = await queryItems.ToListAsync(cancellationToken);

        // PageNumber and PageSize are echoed from the request, not recomputed from the result.
        return new PageList<KlpShort>
        {
            Items = list.Select(x => mapper.Map<KlpShort>(x)),
            Page = new PageListDetail
            {
                TotalCount = totalCount,
                PageNumber = klpRequest.PageNumber,
                PageSize = klpRequest.PageSize,
            },
        };
    }
    #endregion

    #region Klp

    public async Task<Model.Dto.Klp.Klp> GetByIdAsync(int id, CancellationToken cancellationToken)
    {
        // The Include calls load the ten related references in the same query so the mapper can
        // fill them into the detail DTO; when no record has the id, FirstOrDefaultAsync yields
        // null and that null is passed to the mapper.
        var klp = await context.KlpEntities
            .Include(x => x.Mnn)
            .Include(x => x.Lf)
            .Include(x => x.Trn)
            .Include(x => x.Dls)
            .Include(x => x.Vlf)
            .Include(x => x.Mlf)
            .Include(x => x.Ath)
            .Include(x => x.Ftg)
            .Include(x => x.Okpd2)
            .Include(x => x.PkuGroup)
            .FirstOrDefaultAsync(x => x.Id == id, cancellationToken);

        return mapper.Map<Model.Dto.Klp.Klp>(klp);
    }
    #endregion
}
