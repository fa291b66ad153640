/*
 * Manages bids asking for counterparties to be added to the directory. It lists them with filters
 * and paging, reads, creates, updates and deletes them, and moves them between states. Each
 * counterparty bid wraps a Bid record that holds the author, organization, region, creation date,
 * state and comments, so most methods load the entity with its Bid through Include before changing
 * it. Every write ends in a single SaveChangesAsync. States are set either by looking up a
 * BidState row by its code or from a state id supplied by the caller.
 */
using AutoMapper;
using Sytadex.Nsi.Api.Model;
using Sytadex.Nsi.Api.Model.Domain;
using Sytadex.Nsi.Api.Model.Dto.BidComment;
using Sytadex.Nsi.Api.Model.Dto.Counterparty;
using Sytadex.Nsi.Api.Model.Dto.CounterpartyBid;
using Sytadex.Nsi.Api.Model.Request;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Service.AuditLog;
using Sytadex.Nsi.Dto;
using Microsoft.EntityFrameworkCore;

namespace Sytadex.Nsi.Api.Service
{
  /// <summary>
  /// Сервис для работы с заявками о внесении контрагентов в справочник
  /// </summary>
  public class CounterpartyBidService
  {
    private readonly MainNsiDbContext context;
    private readonly CounterpartyService counterpartyService;
    private readonly IMapper mapper;
    private readonly AuditLogService auditLogService;

    public CounterpartyBidService(MainNsiDbContext context, CounterpartyService counterpartyService, IMapper mapper, AuditLogService auditLogService)
    {
      this.context = context;
      this.counterpartyService = counterpartyService;
      this.mapper = mapper;
      this.auditLogService = auditLogService;
    }

    /// <summary>
    /// Возвращает список заявок о внесении контрагентов в справочник
    /// </summary>
    public async Task<PageList<CounterpartyBidShort>> GetCounterpartyBids(CounterpartyBidRequest сounterpartyBidRequest, CancellationToken cancellationToken)
    {
      // The always-true Id filter turns the set into an IQueryable, so the optional filters below
      // can be chained by reassignment. Bid and BidState are included because the short DTO is
      // mapped from them.
      var queryItems = context.CounterpartyBidEntities.Include(x => x.Bid).ThenInclude(x => x.BidState).Where(x => x.Id > 0);

      if (!string.IsNullOrWhiteSpace(сounterpartyBidRequest.Term))
      {
        // Matching is case-insensitive: both sides are lowered and compared as a substring.
        queryItems = queryItems.Where(x => x.Name.ToLower().Contains(сounterpartyBidRequest.Term.ToLower()));
      }

      if (сounterpartyBidRequest.AuthorId.HasValue)
      {
        queryItems = queryItems.Where(x => x.Bid.AuthorId == сounterpartyBidRequest.AuthorId);
      }

      if (!string.IsNullOrWhiteSpace(сounterpartyBidRequest.OrganizationOgrn))
      {
        queryItems = queryItems.Where(x => x.Bid.AuthorOrganizationOgrn == сounterpartyBidRequest.OrganizationOgrn);
      }

      if (!string.IsNullOrWhiteSpace(сounterpartyBidRequest.OrganizationName))
      {
        queryItems = queryItems.Where(x => x.Bid.AuthorOrganizationName.ToLower().Contains(сounterpartyBidRequest.OrganizationName.ToLower()));
      }

      if (сounterpartyBidRequest.BeginCreateDate.HasValue)
      {
        // Only the calendar date is compared, so a bid created at any time on the end day still
        // passes the end-date filter below.
        queryItems = queryItems.Where(x => DateOnly.FromDateTime(x.Bid.CreateDate.Date) >= сounterpartyBidRequest.BeginCreateDate);
      }

      if (сounterpartyBidRequest.EndCreateDate.HasValue)
      {
        queryItems = queryItems.Where(x => DateOnly.FromDateTime(x.Bid.CreateDate.Date) <= сounterpartyBidRequest.EndCreateDate);
      }

      // A null or empty list means no state filter.
      if (сounterpartyBidRequest.StateId != null && сounterpartyBidRequest.StateId.Count > 0)
      {
        queryItems = queryItems.Where(x => сounterpartyBidRequest.StateId.Contains(x.Bid.BidStateId));
      }

      if (сounterpartyBidRequest.ExcludeStateId != null && сounterpartyBidRequest.ExcludeStateId.Count > 0)
      {
        // Exclusion runs after inclusion, so a state id found in both lists is filtered out.
        queryItems = queryItems.Where(x => !сounterpartyBidRequest.ExcludeStateId.Contains(x.Bid.BidStateId));
      }

      if (!string.IsNullOrWhiteSpace(сounterpartyBidRequest.RegionCode))
      {
        queryItems = queryItems.Where(x => x.Bid.RegionCode.ToLower() == сounterpartyBidRequest.RegionCode.ToLower());
      }

      // The count is taken before sorting and paging, so TotalCount covers every match rather than
      // just the returned page.
      int totalCount = await queryItems.CountAsync();

      queryItems = queryItems.SortAndPagging(сounterpartyBidRequest);

      var query = await queryItems.ToListAsync();

      var items = query.Select(x => mapper.Map<CounterpartyBidShort>(x)).ToList();

      // These ids come from the current page only, so the two follow-up queries load
      // counterparties and comments just for the bids being returned.
      var counterpartyBidIds = items.Select(x => x.Id);
      var bidIds = items.Select(x => x.Bid.Id);

      var counterpartyBids = await context.CounterpartyBidEntities.Include(x => x.Counterparty).Where(x => counterpartyBidIds.Contains(x.Id)).ToListAsync();
      var comments = await context.BidCommentEntities.Where(x => bidIds.Contains(x.BidId)).ToListAsync();

      foreach (var item in items)
      {
        // When no matching row is found, the Counterparty produced by the first mapping is left
        // unchanged.
        var counterpartyBid = counterpartyBids.FirstOrDefault(x => x.Id == item.Id);
        if (counterpartyBid != null)
        {
          item.Counterparty = mapper.Map<CounterpartyShort>(counterpartyBid.Counterparty);
        }

        // The latest comment is the one with the highest Id, not the newest CreateDate.
        var comment = comments.Where(x => x.BidId == item.Bid.Id).OrderByDescending(x => x.Id).FirstOrDefault();
        if (comment != null)
        {
          item.Bid.LastComment = mapper.Map<BidComment>(comment);
        }
      }

      return new PageList<CounterpartyBidShort>
      {
        Items = items,
        Page = new()
        {
          TotalCount = totalCount,
          PageNumber = сounterpartyBidRequest.PageNumber,
          PageSize = сounterpartyBidRequest.PageSize,
        },
      };
    }

    public async Task<CounterpartyBid> GetById(int id, CancellationToken cancellationToken)
    {
      // When no row matches, null is handed straight to the mapper.
      var query = await context.CounterpartyBidEntities.Include(x => x.Bid).ThenInclude(x => x.BidState).Include(x => x.Counterparty).FirstOrDefaultAsync(x => x.Id == id, cancellationToken);
      return mapper.Map<CounterpartyBid>(query);
    }

    public async Task<SaveResponse> Create(CounterpartyBidSave сounterpartyBidSave, CancellationToken cancellationToken)
    {
      var сounterpartyBid = mapper.Map<CounterpartyBidEntity>(сounterpartyBidSave);
      // The creation time is set on the server in UTC and replaces whatever the mapping produced.
      сounterpartyBid.Bid.CreateDate = DateTimeOffset.UtcNow;

      await context.CounterpartyBidEntities.AddAsync(сounterpartyBid, cancellationToken);
      // Saving fills in the generated Id that is returned below.
      await context.SaveChangesAsync(cancellationToken);

      return new()
      {
        Id = сounterpartyBid.Id,
      };
    }

    public async Task<SaveResponse> Update(int id, CounterpartyBidSave сounterpartyBidSave, CancellationToken cancellationToken)
    {
      // An unknown id leaves the entity null, so the next line throws a NullReferenceException.
      var сounterpartyBid = await context.CounterpartyBidEntities.Include(x => x.Bid).FirstOrDefaultAsync(x => x.Id == id, cancellationToken);
      // The mapping below overwrites the Bid fields from the DTO, so the original creation date is
      // kept here and restored after the map.
      var createDate = сounterpartyBid.Bid.CreateDate;

      mapper.Map(сounterpartyBidSave, сounterpartyBid);

      сounterpartyBid.Bid.CreateDate = createDate;
      
      context.CounterpartyBidEntities.Update(сounterpartyBid);
      await context.SaveChangesAsync(cancellationToken);

      return new()
      {
        Id = id,
      };
    }

    public async Task DeleteById(int id, CancellationToken cancellationToken)
    {
      // Comments are loaded along with the Bid so that the comments, the Bid and the counterparty
      // bid can all be removed in one save.
      var bid = await context.CounterpartyBidEntities.Include(x => x.Bid).ThenInclude(x => x.Comments).FirstOrDefaultAsync(x => x.Id == id, cancellationToken);

      context.BidCommentEntities.RemoveRange(bid.Bid.Comments);
      context.BidEntities.Remove(bid.Bid);
      context.CounterpartyBidEntities.Remove(bid);
      await context.SaveChangesAsync(cancellationToken);
    }

    public async Task SendToHandle(int id, CancellationToken cancellationToken)
    {
      var counterpartyBid = await context.CounterpartyBidEntities.Include(x => x.Bid).FirstOrDefaultAsync(x => x.Id == id, cancellationToken);
      // The state is looked up by code; if no state has that code, BidState is set to null.
      counterpartyBid.Bid.BidState = await context.BidStateEntities.FirstOrDefaultAsync(x => x.Code == "SendToHandle", cancellationToken);

      await context.SaveChangesAsync(cancellationToken);
    }

    public async Task Reject(int id, CounterpartyBidReject counterpartyBidReject, CancellationToken cancellationToken)
    {
      var counterpartyBid = await context.CounterpartyBidEntities.Include(x => x.Bid).FirstOrDefaultAsync(x => x.Id == id, cancellationToken);
      // The state id is taken from the caller as is; this method does not check that it is a
      // rejection state.
      counterpartyBid.Bid.BidStateId = counterpartyBidReject.StateId;

      // Comment itself must not be null. A blank message skips the comment, but the state change
      // is still saved. Otherwise the state change and the new comment are saved together.
      if (!string.IsNullOrWhiteSpace(counterpartyBidReject.Comment.Message))
      {
        var comment = new BidCommentEntity
        {
          BidId = counterpartyBid.BidId,
          AuthorId = counterpartyBidReject.Comment.AuthorId,
          AuthorFullName = counterpartyBidReject.Comment.AuthorFullName,
          CreateDate = DateTimeOffset.UtcNow,
          Message = counterpartyBidReject.Comment.Message
        };
        await context.BidCommentEntities.AddAsync(comment, cancellationToken);
      }

      await context.SaveChangesAsync(cancellationToken);
    }

    public async Task HandleRegionCounterparty(int id, CounterpartyBidHandleRegionCounterparty counterpartyBidHandleRegionCounterparty, CancellationToken cancellationToken)
    {
      var counterpartyBid = await context.CounterpartyBidEntities.Include(x => x.Bid).FirstOrDefaultAsync(x => x.Id == id, cancellationToken);
      // Handling links the bid to the counterparty chosen by the caller and moves the bid to the
      // Handled state.
      counterpartyBid.CounterpartyId = counterpartyBidHandleRegionCounterparty.CounterpartyId;
      counterpartyBid.Bid.BidState = await context.BidStateEntities.FirstOrDefaultAsync(x => x.Code == "Handled", cancellationToken);

      await context.SaveChangesAsync(cancellationToken);
    }

    public async Task CancelHandle(int id, CancellationToken cancellationToken)
    {
      var counterpartyBid = await context.CounterpartyBidEntities.Include(x => x.Bid).FirstOrDefaultAsync(x => x.Id == id, cancellationToken);
      // This undoes HandleRegionCounterparty: it clears the counterparty link and returns the bid
      // to the SendToHandle state.
      counterpartyBid.CounterpartyId = null;
      counterpartyBid.Bid.BidState = await context.BidStateEntities.FirstOrDefaultAsync(x => x.Code == "SendToHandle", cancellationToken);

      await context.SaveChangesAsync(cancellationToken);
    }
  }
}
