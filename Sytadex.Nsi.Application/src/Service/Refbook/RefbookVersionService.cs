/*
 * Lists, reads and deletes versions of a reference book stored through NsiDbContext, and maintains
 * per-version copy tables in the nsi schema. The list methods share FilterListQuery and Sort, then
 * page the query before mapping entities to DTOs with the inherited mapper. Deletion runs its
 * checks and removals inside one transaction: blocked refbook types, the current version of "mis"
 * refbooks, and the settings' non-removable list. The static helpers work on a context passed in
 * by the caller: SavePreviousVersion copies the live table into a version-named table, and
 * RemoveOldVersions trims versions beyond the configured storage limit.
 */
using System.Text.Json;
using AutoMapper;
using Sytadex.Mis.Core.Common.Exceptions;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.Mis.Refbook;
using Sytadex.Nsi.Dto.Refbook;
using Microsoft.EntityFrameworkCore;

namespace Sytadex.Nsi.Application.Service.Refbook;

public class RefbookVersionService : ListService
{
    /// <summary>
    /// Used by the instance methods only; the static helpers take their own context argument.
    /// </summary>
    private readonly NsiDbContext _context;

    public RefbookVersionService(IMapper mapper, NsiDbContext context)
        : base(mapper)
    {
        _context = context;
    }

    public async Task<BaseList<RefbookVersionShort>> ListShortAsync(string refbookCode, RefbookVersionRequest refbookVersionRequest, CancellationToken cancellationToken)
    {
        // Versions are limited to the given refbook code before the term filter is applied.
        var queryItems = FilterListQuery(_context.RefbookVersions.Where(x => x.Refbook.Code == refbookCode).AsQueryable(), refbookVersionRequest);
        queryItems = Sort(refbookVersionRequest, queryItems);

        // PageNumber is 1-based: page 3 with size 20 skips 40 rows and takes 20. When Sort is
        // empty the query reaches Skip/Take with no ordering.
        queryItems = queryItems.Skip((refbookVersionRequest.PageNumber - 1) * refbookVersionRequest.PageSize).Take(refbookVersionRequest.PageSize);

        var items = await queryItems.ToListAsync(cancellationToken);
        return new BaseList<RefbookVersionShort>
        {
            Items = items.Select(x => _mapper.Map<RefbookVersionShort>(x))
        };
    }

    public async Task<PageList<RefbookVersionView>> ListViewAsync(string refbookCode, RefbookVersionRequest refbookVersionRequest, CancellationToken cancellationToken)
    {
        var queryItems = FilterListQuery(_context.RefbookVersions.Where(x => x.Refbook.Code == refbookCode).AsQueryable(), refbookVersionRequest);
        // The count is taken after filtering but before paging, so TotalCount covers every
        // matching version, not just this page.
        var totalCount = await queryItems.CountAsync(cancellationToken);
        queryItems = Sort(refbookVersionRequest, queryItems);

        queryItems = queryItems.Skip((refbookVersionRequest.PageNumber - 1) * refbookVersionRequest.PageSize).Take(refbookVersionRequest.PageSize);

        var items = await queryItems.ToListAsync(cancellationToken);
        return new PageList<RefbookVersionView>
        {
            Items = items.Select(x => _mapper.Map<RefbookVersionView>(x)),
            Page = new PageListDetail
            {
                TotalCount = totalCount,
                PageNumber = refbookVersionRequest.PageNumber,
                PageSize = refbookVersionRequest.PageSize
            }
        };
    }


    public async Task<Dto.Mis.Refbook.RefbookVersion?> GetByIdAsync(string refbookCode, int refbookVersionId, CancellationToken cancellationToken)
    {
        // The lookup is by id alone; refbookCode is used below only to transform field names.
        var item = await _context.RefbookVersions.Include(x => x.Fields).Include(x => x.RefbookVersionMetas).FirstOrDefaultAsync(x => x.Id == refbookVersionId, cancellationToken);
        if (item == null)
        {
            return null;
        }
        return new Dto.Mis.Refbook.RefbookVersion
        {
            Id = item.Id,
            Version = $"{item.Major}.{item.Minor}",
            CreateDate = item.CreateDate,
            PublishDate = item.PublishDate,
            Fields = item.Fields.Select(x => new Dto.Mis.Refbook.RefbookVersionField
            {
                Name = x.Name.Transform(refbookCode),
                DataBaseName = x.Name,
                DataType = x.DataType,
                Description = x.Description,
                IsRequired = x.IsRequired,
                ForeignRefbookName = x.ForeignTableName,
                Note = x.Note
            }).ToList(),
            RefbookVersionMetas = item.RefbookVersionMetas.Select(x => new Dto.Mis.Refbook.RefbookVersion.RefbookVersionMeta
            {
                Type = x.Type,
                Value = System.Text.Encoding.UTF8.GetString(x.Value)
            }).ToList()
        };
    }

    public async Task DeleteIdAsync(string refbookCode, int refbookVersionId, CancellationToken cancellationToken)
    {
        // The transaction spans the entity removals and the table drop, so an exception at any
        // step is rolled back and rethrown from the catch block.
        using var transaction = _context.Database.BeginTransaction();
        try
        {
            // Matching on both id and refbook code means a version of another refbook is not found
            // here.
            var refbookVersion = await _context.RefbookVersions
                .Include(x => x.Refbook).ThenInclude(x => x.RefbookType)
                .Include(x => x.Fields)
                .Include(x => x.RefbookVersionMetas)
                .FirstOrDefaultAsync(x => x.Id == refbookVersionId && x.Refbook.Code == refbookCode, cancellationToken);

            string[] unallowableOperationRefbookTypes = ["esklp.egisz.rosminzdrav.ru"];

            // Versions of any refbook whose type name is in this list cannot be deleted.
            if (unallowableOperationRefbookTypes.Contains(refbookVersion.Refbook.RefbookType.Name))
            {
                throw new DomainException($"Нельзя удалить справочник типа '{refbookVersion.Refbook.RefbookType.Name}'");
            }
            if (refbookVersion.Refbook.RefbookType.Name == "mis")
            {
                // For "mis" refbooks the version with the highest Major, then Minor, counts as
                // current and is protected.
                var currentRefbookVersion = await _context.RefbookVersions
                    .Where(x => x.Refbook.Code == refbookCode)
                    .OrderByDescending(x => x.Major).ThenByDescending(x => x.Minor).FirstOrDefaultAsync(cancellationToken);
                if (currentRefbookVersion.Id == refbookVersionId)
                {
                    throw new DomainException($"Нельзя удалить текущую версию '{currentRefbookVersion.Major}.{currentRefbookVersion.Minor}' справочника '{refbookVersion.Refbook.Code}'");
                }
            }

            var refbookSetting = await _context.RefbookSettings.FirstOrDefaultAsync(x => x.Refbook.Code == refbookCode, cancellationToken);
            if (refbookSetting != null)
            {
                var refbookSettingData = JsonSerializer.Deserialize<RefbookSettingDataBase>(refbookSetting.Data);
                // Settings are JSON in refbookSetting.Data; a version is protected when its id
                // appears in NonRemovableRefbookVersions.
                if (refbookSettingData.NonRemovableRefbookVersions != null && refbookSettingData.NonRemovableRefbookVersions.Any(x => x.Id == refbookVersionId))
                {
                    throw new DomainException($"Нельзя удалить версию '{refbookVersion.Major}.{refbookVersion.Minor}' справочника '{refbookVersion.Refbook.Code}' поскольку стоит запрет на ее удаление в настройках");
                }
            }

            // Fields and metas are removed together with the version before one SaveChangesAsync
            // call.
            _context.RefbookVersionFields.RemoveRange(refbookVersion.Fields);
            _context.RefbookVersionMetas.RemoveRange(refbookVersion.RefbookVersionMetas);
            _context.RefbookVersions.Remove(refbookVersion);
            await _context.SaveChangesAsync();

            // The dropped table is named from the code with embedded double quotes doubled, then
            // "__Major.Minor", e.g. code abc and version 2.1 give nsi."abc__2.1".
            await _context.Database.ExecuteSqlRawAsync($"drop table if exists nsi.\"{refbookCode?.Replace("\"", "\"\"")}__{refbookVersion.Major}.{refbookVersion.Minor}\" ");
            transaction.Commit();
        }
        catch (Exception ex)
        {
            transaction.Rollback();
            throw ex;
        }
    }

    public static async Task SavePreviousVersion(NsiDbContext context, RefbookEntity misRefbook, RefbookVersionEntity lastRefbookVersion, CancellationToken cancellationToken = new())
    {
        var sourceTableName = QuoteIdentifier(misRefbook.Code);
        // Counts rows of the live table; when the query yields no row or zero, nothing is copied
        // and no table is created.
        var count = await context.Database.SqlQueryRaw<int>($"select count(*) as data from nsi.{sourceTableName}").ToListAsync(cancellationToken);
        if (!count.Any() || count[0] == 0)
        {
            return;
        }
        // The copy table name uses the snake-case form of the code plus "__Major.Minor", wrapped
        // in double quotes.
        var backupTableName = $"\"{misRefbook.Code.ToSnakeCase()}__{lastRefbookVersion.Major}.{lastRefbookVersion.Minor}\"";
        var command = new System.Text.StringBuilder($"create table if not exists nsi.{backupTableName}");
        command.AppendLine("(");
        for (int i = 0; i < lastRefbookVersion.Fields.Count; i++)
        {
            var fieldInfo = lastRefbookVersion.Fields[i];
            // The first column line is prefixed with a space and later ones with a comma, giving a
            // valid column list; required fields get "not null".
            command.AppendLine($"{(i > 0 ? "," : " ")} {QuoteIdentifier(fieldInfo.Name)} {fieldInfo.DataType}  {(fieldInfo.IsRequired ? "not null" : string.Empty)}");
        }
        command.AppendLine($");");

        // Single quotes in the refbook name and field descriptions are doubled for the SQL
        // literals; a null value becomes an empty literal.
        command.AppendLine($"comment on table nsi.{backupTableName} is '{misRefbook.Name?.Replace("'", "''")} {lastRefbookVersion.Major}.{lastRefbookVersion.Minor}';");
        foreach (var fieldInfo in lastRefbookVersion.Fields)
        {
            command.AppendLine($"comment on column nsi.{backupTableName}.{QuoteIdentifier(fieldInfo.Name)} is '{fieldInfo.Description?.Replace("'", "''")}';");
        }

        var owner = context.GetDataBaseOwner(cancellationToken);
        // The new table's owner is set to the value returned by GetDataBaseOwner.
        command.AppendLine($"alter table nsi.{backupTableName} owner to {owner};");

        // Inserts into and selects from the same quoted column list, so only the fields of
        // lastRefbookVersion are copied from the live table.
        command.AppendLine($"""

                            insert into nsi.{backupTableName}({string.Join(",", lastRefbookVersion.Fields.Select(x => QuoteIdentifier(x.Name)))})
                            select {string.Join(",", lastRefbookVersion.Fields.Select(x => QuoteIdentifier(x.Name)))}
                            from nsi.{sourceTableName};
                            """);
        // The create, comment, owner and insert statements are sent as a single raw command.
        await context.Database.ExecuteSqlRawAsync(command.ToString(), cancellationToken);
    }

    public static async Task RemoveOldVersions(NsiDbContext context, RefbookEntity refbook, int currentDownloadedRefbookVersionId, CancellationToken cancellationToken = new())
    {
        // Loads the settings of this refbook itself and delegates to the overload below.
        var refbookSetting = await context.RefbookSettings.FirstOrDefaultAsync(x => x.RefbookId == refbook.Id, cancellationToken);
        await RemoveOldVersions(context, refbook, refbookSetting, currentDownloadedRefbookVersionId, cancellationToken);
    }

    public static async Task RemoveOldVersions(NsiDbContext context, RefbookEntity refbook, RefbookSettingEntity? refbookSetting, int currentDownloadedRefbookVersionId, CancellationToken cancellationToken = new())
    {
        // With no settings nothing is removed.
        if (refbookSetting != null)
        {
            var refbookSettingData = JsonSerializer.Deserialize<RefbookSettingDataBase>(refbookSetting.Data);

            var nonRemovableRefbookVersionIds = new List<int>();
            if (refbookSettingData.NonRemovableRefbookVersions != null)
            {
                // When the settings belong to this refbook, protected versions are matched by id.
                if (refbook.Id == refbookSetting.RefbookId)
                {
                    nonRemovableRefbookVersionIds = refbookSettingData.NonRemovableRefbookVersions.Select(x => x.Id).ToList();
                }
                else
                {
                    // Settings from another refbook are matched by their "Major.Minor" version
                    // strings, since ids differ between refbooks.
                    var nonRemovableRefbookVersions = refbookSettingData.NonRemovableRefbookVersions.Select(x => x.Version);
                    nonRemovableRefbookVersionIds =
                        await context.RefbookVersions
                            .Where(x => x.RefbookId == refbook.Id && nonRemovableRefbookVersions.Contains(x.Major.ToString() + "." + x.Minor.ToString()))
                            .Select(x => x.Id).ToListAsync(cancellationToken);
                }
            }

            // The count excludes protected versions but still includes the just-downloaded one,
            // which is protected only after counting.
            var count = await context.RefbookVersions.Where(x => x.RefbookId == refbook.Id && !nonRemovableRefbookVersionIds.Contains(x.Id)).CountAsync(cancellationToken);

            nonRemovableRefbookVersionIds.Add(currentDownloadedRefbookVersionId);

            // With no LimitVersionsToStorage nothing is deleted. With a limit of 3 and 5 counted
            // versions, the 2 oldest unprotected ones other than the current download are removed.
            if (refbookSettingData.LimitVersionsToStorage.HasValue && count > refbookSettingData.LimitVersionsToStorage.Value)
            {
                var refbookVersionsToDelete = await context.RefbookVersions.Include(x => x.Fields).Include(x => x.RefbookVersionMetas)
                    .Where(x => x.RefbookId == refbook.Id && !nonRemovableRefbookVersionIds.Contains(x.Id))
                    .OrderBy(x => x.Major * 100000L + x.Minor)
                    .Take(count - refbookSettingData.LimitVersionsToStorage.Value)
                    .ToListAsync(cancellationToken);

                context.RefbookVersionFields.RemoveRange(refbookVersionsToDelete.SelectMany(x => x.Fields));
                context.RefbookVersionMetas.RemoveRange(refbookVersionsToDelete.SelectMany(x => x.RefbookVersionMetas));
                context.RefbookVersions.RemoveRange(refbookVersionsToDelete);
                await context.SaveChangesAsync(cancellationToken);
                // Tables are dropped only after the rows are saved, one drop per removed version,
                // named as in DeleteIdAsync.
                foreach (var refbookVersionToDelete in refbookVersionsToDelete)
                {
                    await context.Database.ExecuteSqlRawAsync($"drop table if exists nsi.\"{refbook.Code?.Replace("\"", "\"\"")}__{refbookVersionToDelete.Major}.{refbookVersionToDelete.Minor}\"", cancellationToken);
                }
            }
        }
    }

    private static string QuoteIdentifier(string name)
    {
        // Only ASCII A–Z are lowered; other characters, including non-Latin letters, stay as they
        // are.
        var folded = string.Concat(name.Select(c => c is >= 'A' and <= 'Z' ? char.ToLowerInvariant(c) : c));
        // Embedded double quotes are doubled, so My"Col becomes "my""col".
        return $"\"{folded.Replace("\"", "\"\"")}\"";
    }

    private static IQueryable<RefbookVersionEntity> Sort(RefbookVersionRequest refbookVersionRequest, IQueryable<RefbookVersionEntity> queryItems)
    {
        if (refbookVersionRequest.Sort.Length > 0)
        {
            // A single sort entry containing "version" sorts numerically by Major and then Minor;
            // a "desc" substring anywhere in it reverses the order.
            if (refbookVersionRequest.Sort.Length == 1 && refbookVersionRequest.Sort[0].ToLower().Contains("version"))
            {
                if (refbookVersionRequest.Sort[0].ToLower().Contains("desc"))
                {
                    queryItems = queryItems.OrderByDescending(x => x.Major).ThenByDescending(x => x.Minor);
                }
                else
                {
                    queryItems = queryItems.OrderBy(x => x.Major).ThenBy(x => x.Minor);
                }
            }
            else
            {
                // Any other non-empty sort list is passed to the SortBy extension as it stands.
                queryItems = queryItems.SortBy(refbookVersionRequest.Sort);
            }
        }

        return queryItems;
    }

    private IQueryable<RefbookVersionEntity> FilterListQuery(IQueryable<RefbookVersionEntity> queryItems, RefbookVersionRequest refbookVersionRequest)
    {
        // Blank or whitespace terms leave the query unfiltered.
        if (!string.IsNullOrWhiteSpace(refbookVersionRequest.Term))
        {
            queryItems = queryItems.Where(x =>
            (x.Major.ToString() + "." + x.Minor.ToString()).Contains(refbookVersionRequest.Term));
        }
        return queryItems;
    }

}
