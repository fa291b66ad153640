/*
 * Lists, creates, updates and deletes parameter groups through the main NSI database context,
 * using AutoMapper to convert between entities and DTOs. Each write saves through the context and
 * also calls MisEntityService.ExecuteRelatedProtocolsAsync with a table name, the affected id and
 * an operation letter: "I", "U" or "D". Listing can filter by parameter and by search term, and it
 * counts the matches before paging. A missing group id or a duplicate code raises
 * InvalidOperationException.
 */
using AutoMapper;
using Sytadex.Nsi.Api.Model;
using Sytadex.Nsi.Api.Model.Domain.Param;
using Sytadex.Nsi.Api.Model.Dto.Prm.ParamGroup;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Dto;
using Microsoft.EntityFrameworkCore;

namespace Sytadex.Nsi.Api.Service.Param
{
    public class ParamGroupService
    {
        private readonly MainNsiDbContext _context;
        private readonly IMapper _mapper;
        private readonly MisEntityService _misEntityService;

        public ParamGroupService(MainNsiDbContext context, IMapper mapper, MisEntityService misEntityService)
        {
            _context = context;
            _mapper = mapper;
            _misEntityService = misEntityService;
        }

        public async Task<PageList<ParamGroupView>> ListAsync(ParamGroupViewFilter filter, CancellationToken cancellationToken)
        {
            IQueryable<ParamGroupEntity> query = _context.ParamGroupEntities.AsQueryable();

            if (filter.ParamId.HasValue)
            {
                // Keeps only groups that have at least one content row for the given parameter.
                query = query.Where(x => x.ParamGroupContent.Any(p => p.ParamId == filter.ParamId));
            }

            if (!string.IsNullOrWhiteSpace(filter.Term))
            {
                // ILike matches case-insensitively, and the surrounding % turns the term into a
                // substring search: for example, the term "net" matches the code "NETWORK" or the
                // name "Subnet".
                query = query.Where(x =>
                    EF.Functions.ILike(x.Name, string.Format("%{0}%", filter.Term))
                    || EF.Functions.ILike(x.Code, string.Format("%{0}%", filter.Term))
                );
            }

            // The count runs before sorting and paging, so TotalCount covers all filtered rows and
            // not just the current page.
            int total = await query.CountAsync(cancellationToken);

            query = query.SortAndPagging(filter);

            List<ParamGroupEntity> list = await query.ToListAsync(cancellationToken);


            // Items is a lazy Select, so each entity is mapped to ParamGroupView only when the
            // result is enumerated.
            return new PageList<ParamGroupView>
            {
                Items = list.Select(x => _mapper.Map<ParamGroupView>(x)),
                Page = new PageListDetail
                {
                    TotalCount = total,
                    PageNumber = filter.PageNumber,
                    PageSize = filter.PageSize,
                },
            };
        }

        public async Task DeleteByIdAsync(int id, CancellationToken cancellationToken)
        {
            ParamGroupEntity? paramGroup = await _context.ParamGroupEntities.FirstOrDefaultAsync(x => x.Id == id, cancellationToken);

            if (paramGroup == null)
            {
                throw new InvalidOperationException($"Группа с идентификатором = {id} - не существует");
            }

            // The group's content rows are removed together with the group, in the same
            // SaveChangesAsync call below.
            var contents = await _context.ParamGroupContentEntities.Where(x => x.ParamGroupId == id).ToListAsync(cancellationToken);

            if (contents.Count > 0)
            {
                _context.ParamGroupContentEntities.RemoveRange(contents);
                // One "D" protocol call is started for each content row, and all of them are
                // awaited together before the group itself is removed.
                var paramGroupTasks = contents.Select(content => _misEntityService.ExecuteRelatedProtocolsAsync("param_group_content", content.Id, "D", cancellationToken)).ToList();

                await Task.WhenAll(paramGroupTasks);
            }

            _context.ParamGroupEntities.Remove(paramGroup);
            await _context.SaveChangesAsync(cancellationToken);

            // The group's own "D" protocol runs only after the delete has been saved.
            await _misEntityService.ExecuteRelatedProtocolsAsync("param_group", id, "D", cancellationToken);
        }

        public async Task<SaveResponse> PostAsync(ParamGroupSave paramGroupSave, CancellationToken cancellationToken)
        {
            // Codes must be unique, so an existing code stops the insert before anything is mapped
            // or added.
            bool anyCode = await _context.ParamGroupEntities.AnyAsync(p => p.Code == paramGroupSave.Code, cancellationToken);

            if (anyCode)
            {
                throw new InvalidOperationException($"Запись с кодом '{paramGroupSave.Code}' уже существует");
            }

            ParamGroupEntity paramGroup = _mapper.Map<ParamGroupEntity>(paramGroupSave);

            await _context.ParamGroupEntities.AddAsync(paramGroup, cancellationToken);
            await _context.SaveChangesAsync(cancellationToken);


            // paramGroup.Id is read after SaveChangesAsync, so a key generated by the database is
            // already filled in.
            await _misEntityService.ExecuteRelatedProtocolsAsync("param_group", paramGroup.Id, "I");

            return new SaveResponse
            {
                Id = paramGroup.Id,
            };
        }

        public async Task<SaveResponse> PutAsync(int id, ParamGroupSave paramGroupSave, CancellationToken cancellationToken)
        {
            ParamGroupEntity? paramGroup = await _context.ParamGroupEntities.FirstOrDefaultAsync(x => x.Id == id, cancellationToken);

            if (paramGroup == null)
            {
                throw new InvalidOperationException($"Группа с идентификатором = {id} - не существует");
            }

            // Mapping into the entity that was loaded and tracked makes EF detect the changed
            // properties and issue an update on save.
            _mapper.Map(paramGroupSave, paramGroup);

            await _context.SaveChangesAsync(cancellationToken);

            await _misEntityService.ExecuteRelatedProtocolsAsync("param_group", id, "U");

            return new SaveResponse
            {
                Id = id,
            };
        }
    }
}
