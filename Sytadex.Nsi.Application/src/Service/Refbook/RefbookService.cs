/*
 * Reads, deletes and releases refbooks stored through NsiDbContext, where each refbook owns
 * versions numbered Major.Minor with field and meta rows, plus one table per version in schema
 * nsi. Listing builds a filtered query and hands it to the inherited paging and mapping. Deletion
 * removes the rows and drops every version table inside one transaction. A release is either
 * queued as a task run through QueueTaskService, or done directly: the newest version of a "mis"
 * refbook is found, optionally preserved, and copied into a version one minor number higher, after
 * which older versions are pruned.
 */
using AutoMapper;
using Sytadex.Mis.Core.Common.Exceptions;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.Refbook;
using Microsoft.EntityFrameworkCore;
using Sytadex.Nsi.Application.Service.QueueTask;

namespace Sytadex.Nsi.Application.Service.Refbook;

public class RefbookService(IMapper mapper, NsiDbContext context, QueueTaskService queueTaskService)
    : ListService(mapper)
{
    private readonly NsiDbContext _context = context;
    private readonly QueueTaskService _queueTaskService = queueTaskService;

    /// <summary>
    /// Получить справочники
    /// </summary>
    /// <param name="refbookRequest"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public async Task<PageList<RefbookView>> ListViewAsync(RefbookRequest refbookRequest, CancellationToken cancellationToken)
    {
        // Versions are loaded with each refbook. The query is not run here; PageListAsync pages it
        // and maps the entities to RefbookView.
        var queryItems = _context.Refbooks
            .Include(x => x.Versions)
            .AsQueryable();

        queryItems = FilterListQuery(queryItems, refbookRequest);
        return await PageListAsync<RefbookView, RefbookEntity>(queryItems, refbookRequest, cancellationToken);
    }

    /// <summary>
    /// Удалить справочник
    /// </summary>
    /// <param name="refbookCode"></param>
    /// <param name="cancellationToken"></param>
    public async Task DeleteByCodeAsync(string refbookCode, CancellationToken cancellationToken)
    {
        // One transaction covers both the row deletions and the raw DROP TABLE statements, so the
        // catch block can roll back work done before a failure.
        await using var transaction = _context.Database.BeginTransaction();
        try
        {
            // Versions is included twice so that both Fields and RefbookVersionMetas of every
            // version are loaded. Without them, the RemoveRange calls below would have nothing to
            // remove.
            var refbook = await _context.Refbooks
                .Include(x => x.Versions)
                .ThenInclude(x => x.Fields)
                .Include(x => x.FrnsiRefbook)
                .Include(x => x.Versions)
                .ThenInclude(x => x.RefbookVersionMetas)
                .FirstOrDefaultAsync(x => x.Code == refbookCode, cancellationToken);
            if (refbook is null)
            {
                throw new DomainException($"Справочник '{refbookCode}' не найден", 404);
            }
            // The children of each version are marked for removal before the version itself. None
            // of these rows is deleted until SaveChangesAsync runs.
            foreach (var version in refbook.Versions)
            {
                _context.RefbookVersionFields.RemoveRange(version.Fields);
                _context.RefbookVersionMetas.RemoveRange(version.RefbookVersionMetas);
                _context.RefbookVersions.Remove(version);
                // The table name is the code, two underscores, then Major.Minor. For example, code
                // "okato" with version 2.5 gives okato__2.5. Doubling any double quote keeps the
                // name inside the quoted identifier.
                var tableName = $"{refbookCode}__{version.Major}.{version.Minor}".Replace("\"", "\"\"");
                // Unlike the Remove calls, this statement runs at once, before SaveChangesAsync.
                await _context.Database.ExecuteSqlRawAsync($"drop table nsi.\"{tableName}\" ");
            }
            if (refbook.FrnsiRefbook is not null)
            {
                _context.FrnsiRefbooks.Remove(refbook.FrnsiRefbook);
            }

            _context.Refbooks.Remove(refbook);

            // The marked removals are saved and committed only after every table drop has
            // succeeded.
            await _context.SaveChangesAsync();
            transaction.Commit();
        }
        catch (Exception e)
        {
            // Any failure, including the 404 for an unknown code, rolls back the transaction
            // before the exception is rethrown.
            transaction.Rollback();
            throw e;
        }
    }

    /// <summary>
    /// The RefbookRelease task carries the refbook code and the save-previous flag. It is saved
    /// before RunAsync so the task row already exists when it is run. The returned Guid comes from
    /// RunAsync.
    /// </summary>
    public async Task<Guid> QueueReleaseAsync(string refbookCode, QueueRefbookReleaseRequest refbookReleaseRequest, CancellationToken cancellationToken = default)
    {
        var queueTaskContext = new QueueTaskRefbookReleaseContext(refbookCode, refbookReleaseRequest.IsSavePreviousVersion);
        var queueTask = QueueTaskEntity.New(QueueTaskTypeEnum.RefbookRelease, $"Выпуск версии справочника '{refbookCode}'. Сохранение предыдущей версии '{refbookReleaseRequest.IsSavePreviousVersion}'", queueTaskContext);
        await _context.QueueTasks.AddAsync(queueTask, cancellationToken);
        await _context.SaveChangesAsync(cancellationToken);
        return await _queueTaskService.RunAsync(queueTask, cancellationToken);
    }

    public async Task ReleaseAsync(string refbookCode, RefbookReleaseRequest refbookReleaseRequest, CancellationToken cancellationToken = default)
    {
        // The refbook is looked up by code only. The restriction to type "mis" applies only to the
        // version query below.
        var misRefbook = await _context.Refbooks
            .FirstOrDefaultAsync(x => x.Code == refbookCode, cancellationToken);

        // The newest version is chosen by the key Major*100000+Minor. For example, 2.3 gives
        // 200003 and outranks 1.99999, which gives 199999. This order holds only while Minor stays
        // below 100000.
        var lastRefbookVersion = await _context.RefbookVersions
            .Include(x => x.Fields)
            .Include(x => x.RefbookVersionMetas)
            .Where(x => x.Refbook.Code == refbookCode
                        && x.Refbook.RefbookType.Name == "mis")
            .OrderByDescending(x => x.Major * 100000L + x.Minor)
            .FirstOrDefaultAsync(cancellationToken);
        // A 404 is thrown when the refbook has no versions or is not of type "mis".
        if (lastRefbookVersion is null)
        {
            throw new DomainException($"Версия справочника '{refbookCode}' не найдена", 404);
        }

        // When requested, the current version is preserved before the new minor version is
        // created.
        if (refbookReleaseRequest.IsSavePreviousVersion)
        {
            await RefbookVersionService.SavePreviousVersion(_context, misRefbook, lastRefbookVersion, cancellationToken);
        }

        await IncreaseMinor(refbookReleaseRequest, misRefbook, lastRefbookVersion, cancellationToken);
    }

    /// <summary>
    /// Each filter is applied only when its input is present, and the filters combine with AND. A
    /// blank TypeName or Term, or a null or empty Codes list, leaves the query unchanged.
    /// </summary>
    private IQueryable<RefbookEntity> FilterListQuery(IQueryable<RefbookEntity> queryItems, RefbookRequest refbookRequest)
    {
        if (!string.IsNullOrWhiteSpace(refbookRequest.TypeName))
        {
            queryItems = queryItems.Where(x => x.RefbookType.Name == refbookRequest.TypeName);
        }

        if (!string.IsNullOrWhiteSpace(refbookRequest.Term))
        {
            // Term matches case-insensitively anywhere in the name or the code. For example, "kat"
            // matches "OKATO".
            queryItems = queryItems
                .Where(x =>
                    EF.Functions.ILike(x.Name, $"%{refbookRequest.Term}%")
                    || EF.Functions.ILike(x.Code, $"%{refbookRequest.Term}%")
                );
        }

        if (refbookRequest.Codes?.Count > 0) //-V3125
        {
            queryItems = queryItems
                .Where(x => refbookRequest.Codes.Contains(x.Code));
        }

        return queryItems;
    }

    /// <summary>
    /// Builds the next minor version from the latest one. The latest gets PublishDate and the new
    /// one gets CreateDate, both from the same local time. Major is kept and Minor is incremented,
    /// so 3.7 becomes 3.8.
    /// </summary>
    private async Task IncreaseMinor(RefbookReleaseRequest refbookReleaseRequest, RefbookEntity misRefbook, RefbookVersionEntity lastRefbookVersion, CancellationToken cancellationToken)
    {
        var dateTimeNow = DateTime.Now;
        lastRefbookVersion.PublishDate = dateTimeNow;
        var newVersion = new RefbookVersionEntity
        {
            Refbook = misRefbook,
            Major = lastRefbookVersion.Major,
            Minor = lastRefbookVersion.Minor + 1,
            Fields = lastRefbookVersion.Fields.Select(x => new RefbookVersionFieldEntity
            {
                RefbookVersionId = x.RefbookVersionId,
                RefbookVersion = x.RefbookVersion,
                Name = x.Name,
                DataType = x.DataType,
                Description = x.Description,
                IsRequired = x.IsRequired,
                ForeignTableName = x.ForeignTableName,
                Note = x.Note,
            }).ToList(),
            CreateDate = dateTimeNow
        };
        // Meta rows are copied with the new version as their owner. If the source collection is
        // null, the new version's metas are null too.
        newVersion.RefbookVersionMetas = lastRefbookVersion.RefbookVersionMetas
            ?.Select(x => new RefbookVersionMetaEntity
            {
                RefbookVersion = newVersion,
                Type = x.Type,
                Value = x.Value
            })
            .ToList();

        await _context.RefbookVersions.AddAsync(newVersion, cancellationToken);
        // Saving comes first so that newVersion.Id holds its stored value when it is passed to
        // RemoveOldVersions.
        await _context.SaveChangesAsync(cancellationToken);

        await RefbookVersionService.RemoveOldVersions(_context, misRefbook, newVersion.Id, cancellationToken);
    }
}
