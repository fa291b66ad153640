/*
 * Keeps each refbook's settings as one JSON document in the Data column of a RefbookSettings row,
 * and keeps the scheduled load job in step with those settings. Reading returns the deserialized
 * settings, or null when none were saved. Saving creates the row on first use and overwrites its
 * JSON. It then removes any load job for the code and schedules a RefbookLoadJob again only for
 * external settings that have a cron expression. Finally it persists the row.
 */
using System.Text.Json;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Application.Jobs;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto.Refbook;
using Microsoft.EntityFrameworkCore;
using Quartz;

namespace Sytadex.Nsi.Application.Service.Refbook;

public class RefbookSettingService
{
    private readonly NsiDbContext _context;
    private readonly RefbookLoadSchedulerService _refbookLoadSchedulerService;

    public RefbookSettingService(NsiDbContext context, RefbookLoadSchedulerService refbookLoadSchedulerService)
    {
        _context = context;
        _refbookLoadSchedulerService = refbookLoadSchedulerService;
    }

    /// <summary>
    /// Настройки справочника (Получить)
    /// </summary>
    /// <param name="refbookCode"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public async Task<RefbookSettingDataBase?> GetAsync(string refbookCode, CancellationToken cancellationToken)
    {
        // The settings row is found through its refbook's code.
        var refbookSetting = await _context.RefbookSettings
            .FirstOrDefaultAsync(x => x.Refbook.Code == refbookCode);

        if (refbookSetting is null)
        {
            // Null here means no settings have been saved yet; it is not an error.
            return null;
        }
        return JsonSerializer.Deserialize<RefbookSettingDataBase>(refbookSetting.Data);
    }

    /// <summary>
    /// Настройки справочника (Сохранить)
    /// </summary>
    /// <param name="refbookCode"></param>
    /// <param name="refbookSetting"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public async Task<SaveResponse> SaveAsync(string refbookCode, RefbookSettingDataBase refbookSetting, CancellationToken cancellationToken)
    {
        var refbook = await _context.Refbooks
            .FirstOrDefaultAsync(x => x.Code == refbookCode);
        // The first settings row for the refbook is reused. Otherwise a new row is added, linked
        // by the refbook's Id.
        var refbookSettingEntity = await _context.RefbookSettings
                .FirstOrDefaultAsync(x => x.RefbookId == refbook.Id);

        if (refbookSettingEntity is null)
        {
            refbookSettingEntity = new RefbookSettingEntity();
            refbookSettingEntity.RefbookId = refbook.Id;
            await _context.RefbookSettings.AddAsync(refbookSettingEntity);
        }

        // The whole previous JSON is replaced by the new settings.
        refbookSettingEntity.Data = JsonSerializer.Serialize(refbookSetting);

        // The job is removed first, so saving non-external settings or an empty LoadCron leaves no
        // job for this code, and a changed cron replaces the old schedule.
        await _refbookLoadSchedulerService.RemoveJobAsync(refbookCode);
        if (refbookSetting is RefbookSettingDataExternal refbookSettingDataExternal
            && !string.IsNullOrEmpty(refbookSettingDataExternal.LoadCron))
        {
            // The refbook code is passed both as the first argument and in the job data under the
            // key "RefbookCode".
            await _refbookLoadSchedulerService.AddJobAsync(
                refbookCode, 
                refbookSettingDataExternal.LoadCron,
                typeof(RefbookLoadJob),
                new JobDataMap(new Dictionary<string, string>
                {
                    {
                        "RefbookCode", refbookCode
                    }
                }));
        }
        
        await _context.SaveChangesAsync();

        // The Id is read after SaveChangesAsync, so a newly added row reports its stored Id.
        return new SaveResponse
        {
            Id = refbookSettingEntity.Id
        };
    }
}
