/*
 * Serves the ntfr reference book from MainNsiDbContext: a filtered, paged list and single-record
 * reads, both loaded with NtfrParent, plus create, update and delete. Each write is saved through
 * the context first and only then passes the key "ntfr", the record id and a one-letter operation
 * code to MisEntityService.ExecuteRelatedProtocolsAsync, so that call never sees an unsaved
 * change. On create, and on update when the parent id changes, the parent's Code is copied into
 * ParentCode.
 */
using Sytadex.Nsi.Api.Extensions;
using Sytadex.Nsi.Api.Model;
using Sytadex.Nsi.Api.Model.Domain;
using Sytadex.Nsi.Api.Model.Dto.Ntfr;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.MisRefbook;
using Microsoft.EntityFrameworkCore;
using Sytadex.Nsi.Application.Extensions;
using AutoMapper;
using Microsoft.AspNetCore.Http;

namespace Sytadex.Nsi.Api.Service
{
    public class NtfrService
    {
        private readonly MainNsiDbContext _context;
        private readonly IMapper _mapper;
        private readonly MisEntityService _misEntityService;

        public NtfrService(MainNsiDbContext context, IMapper mapper, MisEntityService misEntityService)
        {
            _context = context;
            _mapper = mapper;
            _misEntityService = misEntityService;
        }
        public async Task<PageListNtfrView> ListViewAsync(MisRefbookRequest misRefbookRequest, CancellationToken cancellationToken)
        {
            // Include brings NtfrParent back in the same query, so each loaded entity already
            // carries its parent when it reaches the mapper.
            var query = _context.NtfrEntities.Include(x => x.NtfrParent).AsQueryable();
            if (!string.IsNullOrWhiteSpace(misRefbookRequest.Term))
            {
                // The term is wrapped as %term%, so with term "ab" both "Cabin" and "AB-1" match,
                // because ILike ignores case; a % or _ typed in the term also acts as a LIKE
                // wildcard.
                query = query.Where(x =>
                  EF.Functions.ILike(x.Name, string.Format("%{0}%", misRefbookRequest.Term)) ||
                    EF.Functions.ILike(x.Code, string.Format("%{0}%", misRefbookRequest.Term))
               );
            }

            // The count runs before SortAndPagging is applied, so it covers every row that passes
            // the Term filter, not just the returned page.
            var totalCount = await query.CountAsync();

            query = query.SortAndPagging(misRefbookRequest);

            var items = await query.ToListAsync(cancellationToken);

            return new PageListNtfrView
            {
                Items = items.Select(x => _mapper.Map<Model.Dto.Ntfr.Ntfr>(x)),
                Page = new PageListDetail
                {
                    TotalCount = totalCount,
                    PageNumber = misRefbookRequest.PageNumber,
                    PageSize = misRefbookRequest.PageSize
                },

            };
        }

        public async Task<Model.Dto.Ntfr.Ntfr> GetByIdAsync(int id, CancellationToken cancellationToken)
        {
            // When no row has this id, item is null and that null is what the mapper receives.
            var item = await _context.NtfrEntities
                .Include(x => x.NtfrParent)
                .FirstOrDefaultAsync(x => x.Id == id, cancellationToken);

            return _mapper.Map<Model.Dto.Ntfr.Ntfr>(item);
        }

        public async Task<SaveResponse> PostAsync(NtfrSave ntfrSave, CancellationToken cancellationToken)
        {
            var ntfr = _mapper.Map<NtfrEntity>(ntfrSave);

            if (ntfrSave.NtfrParentId != null)
            { 
                // If no row has the requested parent id, parent is null and ParentCode is left
                // null, but the record is still added with the NtfrParentId it was given.
                var parent = await _context.NtfrEntities.FirstOrDefaultAsync(x => x.Id == ntfrSave.NtfrParentId, cancellationToken);
                ntfr.ParentCode = parent?.Code;
            }

            await _context.NtfrEntities.AddAsync(ntfr, cancellationToken);
            await _context.SaveChangesAsync(cancellationToken);

            // ntfr.Id is read after SaveChangesAsync, which is when EF Core fills in a
            // database-generated key.
            await _misEntityService.ExecuteRelatedProtocolsAsync("ntfr", ntfr.Id, "I");

            return new SaveResponse { Id = ntfr.Id };
        }

        public async Task<SaveResponse> PutAsync(int id, NtfrSave ntfrSave, CancellationToken cancellationToken)
        {
            var ntfr = await _context.NtfrEntities.FirstOrDefaultAsync(x => x.Id == id, cancellationToken);
            // A missing record stops the update before anything is saved or any protocol runs.
            if (ntfr == null)
            {
                throw new InvalidOperationException($"Запись с идентификатором = {id} - не существует");
            }

            // The parent is looked up only when the parent id changes, so an unchanged parent
            // keeps its ParentCode.
            if (ntfr.NtfrParentId != ntfrSave.NtfrParentId)
            {
                // Self-reference is only rejected when the parent id changes, because this whole
                // block is skipped otherwise.
                if (ntfrSave.NtfrParentId == ntfr.Id)
                {
                    throw new Exception("Запись не может ссылаться сама на себя в качестве родительской записи");
                }
                var parent = await _context.NtfrEntities.FirstOrDefaultAsync(x => x.Id == ntfrSave.NtfrParentId, cancellationToken);
                ntfr.ParentCode = parent?.Code;
            }

            // The parent comparison above reads the stored NtfrParentId, so it has to run before
            // this call maps the request onto the tracked entity; SaveChangesAsync then writes
            // that entity.
            _mapper.Map(ntfrSave, ntfr);
            await _context.SaveChangesAsync(cancellationToken);

            await _misEntityService.ExecuteRelatedProtocolsAsync("ntfr", id, "U");

            return new SaveResponse { Id = id };
        }


        public async Task DeleteByIdAsync(int id, CancellationToken cancellationToken)
        {
            // The row must be loaded first because Remove needs a tracked entity; an unknown id
            // throws instead of deleting nothing.
            var ntfr = await _context.NtfrEntities.FirstOrDefaultAsync(x => x.Id == id, cancellationToken);
            if (ntfr == null)
            {
                throw new InvalidOperationException($"Запись с идентификатором = {id} - не существует");
            }
            _context.NtfrEntities.Remove(ntfr);
            await _context.SaveChangesAsync(cancellationToken);

            await _misEntityService.ExecuteRelatedProtocolsAsync("ntfr", id, "D");
        }

      

    }
}
