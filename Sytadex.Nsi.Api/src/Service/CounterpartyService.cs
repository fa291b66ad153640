/*
 * Reads and writes counterparty records through the EF Core context, and after each write
 * publishes the record to the audit log and runs related protocols through MisEntityService.
 * Listing builds one query from the request filters, counts it, then sorts, pages and maps the
 * rows to views with AutoMapper. Create and update can also link a counterparty bid and move that
 * bid to the "Handled" state in the same save. Delete detaches any bids that point at the record.
 * Publishing runs only after the save has finished, and its failures are swallowed, so the caller
 * still gets the result.
 */
using AutoMapper;
using Sytadex.Nsi.Api.Model;
using Sytadex.Nsi.Api.Model.Domain;
using Sytadex.Nsi.Api.Model.Dto.Counterparty;
using Sytadex.Nsi.Api.Model.Request;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Service.AuditLog;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.AuditLog;
using Microsoft.EntityFrameworkCore;

namespace Sytadex.Nsi.Api.Service;

public class CounterpartyService
{
    private readonly MainNsiDbContext context;
    private readonly MisEntityService misEntityService;
    private readonly IMapper mapper;
    private readonly Microsoft.Extensions.Configuration.IConfiguration configuration;
    private readonly AuditLogService auditLogService;

    public CounterpartyService(MainNsiDbContext context,
        MisEntityService misEntityService,
        Microsoft.Extensions.Configuration.IConfiguration configuration,
        IMapper mapper,
        AuditLogService auditLogService)
    {
        this.context = context;
        this.misEntityService = misEntityService;
        this.mapper = mapper;
        this.configuration = configuration;
        this.auditLogService = auditLogService;
    }

    public async Task<PageList<CounterpartyView>> ListAsyncView(CounterpartyRequest counterpartyRequest, CancellationToken cancellationToken)
    {
        // Every filter below narrows this query, so all conditions combine with AND, and rows with
        // Id 0 or less never appear.
        var queryItems = context.CounterpartyEntities.Where(x => x.Id > 0);

        if (!string.IsNullOrWhiteSpace(counterpartyRequest.Term))
        {
            // The term is lowered and wrapped in wildcards, e.g. "Abc" becomes "%abc%", and
            // matched with LIKE against the lowered name, so case is ignored and the text may sit
            // anywhere in the name; rows with a null name are excluded.
            var lowerTerm = $"%{counterpartyRequest.Term.ToLower()}%";
            queryItems = queryItems
                .Where(x => x.Name != null &&
                            EF.Functions.Like(x.Name.ToLower(), lowerTerm)
                );
        }

        if (!string.IsNullOrWhiteSpace(counterpartyRequest.Ogrn))
        {
            // Ogrn and Inn are each matched as case-insensitive substrings of the stored value.
            queryItems = queryItems.Where(x => x.Ogrn.ToLower().Contains(counterpartyRequest.Ogrn.ToLower()));
        }

        if (!string.IsNullOrWhiteSpace(counterpartyRequest.Inn))
        {
            queryItems = queryItems.Where(x => x.Inn.ToLower().Contains(counterpartyRequest.Inn.ToLower()));
        }

        if (counterpartyRequest.DateEndMoreOrEqual.HasValue)
        {
            // Keeps only records whose End is on or after the given date.
            queryItems = queryItems.Where(x => x.End >= counterpartyRequest.DateEndMoreOrEqual);
        }

        // Counted before sorting and paging, so TotalCount covers all matching rows, not just the
        // current page.
        var totalCount = await queryItems.CountAsync(cancellationToken);

        queryItems = queryItems.SortAndPagging(counterpartyRequest);
        
        var list = await queryItems.ToListAsync(cancellationToken);

        var result = new PageList<CounterpartyView>
        {
            Items = list.Select(x =>
                {
                    return mapper.Map<CounterpartyView>(x);
                }
            ),
            Page = new PageListDetail { TotalCount = totalCount, PageNumber = counterpartyRequest.PageNumber, PageSize = counterpartyRequest.PageSize }
        };

        return result;
    }

    public async Task<Counterparty> GetByIdAsync(int id, CancellationToken cancellationToken)
    {
        // No not-found check is made here; a missing id passes null to the mapper.
        var item = await context.CounterpartyEntities.FirstOrDefaultAsync(x => x.Id == id, cancellationToken);
        return mapper.Map<Counterparty>(item);
    }

    public async Task<SaveResponse> PostAsync(CounterpartySave counterpartySave, CancellationToken cancellationToken)
    {
        var counterparty = mapper.Map<CounterpartyEntity>(counterpartySave);
        // A fresh Guid is assigned on every create, whatever the request carried.
        counterparty.Guid = Guid.NewGuid();
        context.CounterpartyEntities.Add(counterparty);

        // A positive CounterpartyBidId links that bid to the new counterparty and sets the bid's
        // state to the BidState with Code "Handled"; both changes are written with the
        // counterparty by the one SaveChanges below.
        if(counterpartySave.CounterpartyBidId > 0)
        {
            var CounterpartyBid = context.CounterpartyBidEntities
                .Include(x => x.Bid)
                .FirstOrDefault(x => x.Id == counterpartySave.CounterpartyBidId);
            CounterpartyBid.Bid.BidState = context.BidStateEntities
                .FirstOrDefault(x => x.Code == "Handled");
            CounterpartyBid.Counterparty = counterparty;
        }

        // The Id is read only after this save, so a database-generated key is already in place.
        context.SaveChanges();

        // Failures in publishing and in running related protocols are caught and ignored, so the
        // id of the saved record is still returned.
        try
        {
            // Публикуем последнюю опубликованную запись справочника counterparty.
            await auditLogService.PublishLastRefbookRecordAsync(new AuditLogPublishLastRequest
            {
                // На данный момент справочника нет в НСИ - жестко зашиваем код для тестирования
                RefbookCode = "counterparty",

                RefbookPk = counterparty.Id
            }, cancellationToken);
        }
        catch
        {
        }

        try
        {
            // The action code differs per method: "I" here, "U" on update and "D" on delete.
            await misEntityService.ExecuteRelatedProtocolsAsync("counterparty", counterparty.Id, "I", cancellationToken);
        }
        catch
        {
        }

        return new SaveResponse { Id = counterparty.Id };
    }

    public async Task<SaveResponse> PutAsync(int id, CounterpartySave counterpartySave, CancellationToken cancellationToken)
    {
        // Throws InvalidOperationException when no record has this id, before anything is changed.
        var counterparty = await context.CounterpartyEntities.FirstOrDefaultAsync(x => x.Id == id, cancellationToken) ?? throw new InvalidOperationException($"Запись с идентификатором = {id} - не существует");
        // Copies the request onto the tracked entity; the key is then reset to the route id, so
        // the mapping cannot redirect the update to another record.
        mapper.Map(counterpartySave, counterparty);
        counterparty.Id = id;


        if (counterpartySave.CounterpartyBidId > 0)
        {
            var CounterpartyBid = await context.CounterpartyBidEntities
                .Include(x => x.Bid)
                .FirstOrDefaultAsync(x => x.Id == counterpartySave.CounterpartyBidId);
            CounterpartyBid.Bid.BidState = context.BidStateEntities
                .FirstOrDefault(x => x.Code == "Handled");
            CounterpartyBid.Counterparty = counterparty;
        }

        // Update marks the whole entity as modified, so all its columns are written by the save
        // below.
        context.CounterpartyEntities.Update(counterparty);

        await context.SaveChangesAsync(cancellationToken);

        try
        {
            // Публикуем последнюю опубликованную запись справочника counterparty.
            await auditLogService.PublishLastRefbookRecordAsync(new AuditLogPublishLastRequest
            {
                // На данный момент справочника нет в НСИ - жестко зашиваем код для тестирования
                RefbookCode = "counterparty",

                RefbookPk = id
            }, cancellationToken);
        }
        catch
        {
        }

        try
        {
            await misEntityService.ExecuteRelatedProtocolsAsync("counterparty", id, "U", cancellationToken);
        }
        catch
        {
        }

        return new SaveResponse { Id = id };
    }

    public async Task DeleteByIdAsync(int id, CancellationToken cancellationToken)
    {
        var counterparty = await context.CounterpartyEntities.FirstOrDefaultAsync(x => x.Id == id, cancellationToken) ?? throw new InvalidOperationException($"Запись с идентификатором = {id} - не существует");
        // The removal and the detaching of bids are persisted together by the single
        // SaveChangesAsync below.
        context.CounterpartyEntities.Remove(counterparty);

        //Ищем все заявки контрагентов по Id контрагента
        var counterpartyBid = await context.CounterpartyBidEntities.Where(x => x.CounterpartyId == id).ToListAsync();
        // Bids that pointed at this counterparty are kept but lose the link, because their
        // CounterpartyId is set to null.
        counterpartyBid.ForEach(x =>
        {
            x.CounterpartyId = null;
        });

        await context.SaveChangesAsync(cancellationToken);

        try
        {
            // Публикуем последнюю опубликованную запись справочника counterparty.
            await auditLogService.PublishLastRefbookRecordAsync(new AuditLogPublishLastRequest
            {
                // На данный момент справочника нет в НСИ - жестко зашиваем код для тестирования
                RefbookCode = "counterparty",

                RefbookPk = id
            }, cancellationToken);
        }
        catch
        {
        }

        try
        {
            await misEntityService.ExecuteRelatedProtocolsAsync("counterparty", id, "D", cancellationToken);
        }
        catch
        {
        }
    }
}
