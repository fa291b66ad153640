/*
 * Deletes one version of the refbooks whose type is "esklp.egisz.rosminzdrav.ru", across all of
 * them in one database transaction. DeleteAsync loads the matching versions together with their
 * fields and metas and puts them in a fixed order. It refuses if the settings mark the esklp_group
 * version as non-removable. For each version it then removes the rows and drops that version's
 * data table, and the whole change is committed or rolled back together.
 */
using AutoMapper;
using Sytadex.Nsi.DAL;
using Sytadex.Mis.Core.Common.Exceptions;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto.Refbook;
using Microsoft.EntityFrameworkCore;
using System.Text.Json;

namespace Sytadex.Nsi.Application.Service.Refbook;

public class RefbookEsklpVersionService: ListService
{
    private readonly NsiDbContext _context;

    public RefbookEsklpVersionService(IMapper mapper, NsiDbContext context)
        : base(mapper)
    {
        _context = context;
    }

    public async Task DeleteAsync(string version, CancellationToken cancellationToken)
    {
        // The explicit transaction also covers the raw DROP TABLE statements, which run at once,
        // while the entity removals wait for SaveChangesAsync; an error in either rolls back both.
        using var transaction = _context.Database.BeginTransaction();
        try
        {
            // The version is matched as the text "Major.Minor", so version "3.12" selects rows
            // with Major 3 and Minor 12 in every matching refbook.
            var refbookVersions = await _context.RefbookVersions
                .Include(x => x.Refbook)
                .Include(x => x.Fields)
                .Include(x => x.RefbookVersionMetas)
                .Where(x => x.Refbook.RefbookType.Name == "esklp.egisz.rosminzdrav.ru" && x.Major + "." + x.Minor == version)
                .ToListAsync(cancellationToken);
        
            var deleteRefbookVersionOrder = new string[] { 
                "esklp_klp",
                "esklp_grls_lf",
                "esklp_grls_mnn",
                "esklp_smnn", 
                "esklp_group" 
            };
            // Maps each code to its position, from esklp_klp at 0 to esklp_group at 4. A loaded
            // version whose refbook code is not in the list makes the lookup throw, which rolls
            // the transaction back.
            var deleteRefbookVersionOrderMap = Enumerable.Range(0, deleteRefbookVersionOrder.Length)
                .ToDictionary(r => deleteRefbookVersionOrder[r], r => r);
            refbookVersions = refbookVersions
                .OrderBy(test => deleteRefbookVersionOrderMap[test.Refbook.Code])
                .ToList();

            //Проверка на запрет удаления
            var refbookSetting = await _context.RefbookSettings
                .FirstOrDefaultAsync(x => x.Refbook.Code == "esklp_group", cancellationToken);
            if (refbookSetting != null)
            {
                var refbookVersionGroup = refbookVersions.FirstOrDefault(x => x.Refbook.Code == "esklp_group")!;

                // Only the esklp_group version's Id is checked against
                // NonRemovableRefbookVersions. A match blocks the deletion for every refbook in
                // the set.
                var refbookSettingData = JsonSerializer.Deserialize<RefbookSettingDataBase>(refbookSetting.Data);

                if (refbookSettingData.NonRemovableRefbookVersions != null 
                    && refbookSettingData.NonRemovableRefbookVersions
                    .Any(x => x.Id == refbookVersionGroup.Id))
                {
                    throw new DomainException($"Нельзя удалить версию '{refbookVersionGroup.Major}.{refbookVersionGroup.Minor}' справочника '{refbookVersionGroup.Refbook.Code}' поскольку стоит запрет на ее удаление в настройках");
                }
            }
                
            
            foreach (var refbookVersion in refbookVersions)
            {
                _context.RefbookVersionFields.RemoveRange(refbookVersion.Fields);
                _context.RefbookVersionMetas.RemoveRange(refbookVersion.RefbookVersionMetas);
                _context.RefbookVersions.Remove(refbookVersion);
                // The table name is built as code, two underscores, then the version, for example
                // "esklp_klp__3.12". Any double quote is doubled so the name stays one quoted
                // identifier.
                var tableName = $"{refbookVersion.Refbook.Code}__{refbookVersion.Major}.{refbookVersion.Minor}".Replace("\"", "\"\"");
                await _context.Database.ExecuteSqlRawAsync($@"drop table nsi.""{tableName}"" ");
            }
            await _context.SaveChangesAsync();
            transaction.Commit();
        }
        catch (Exception ex)
        {
            // Undoes the dropped tables and any saved row changes before the exception is passed
            // on to the caller.
            transaction.Rollback();
            throw ex;
        }
    }
}
