/*
 * At host start, this opens a DI scope and starts the refbook load scheduler. It then reads every
 * refbook setting together with its refbook and schedules a RefbookLoadJob for each setting whose
 * JSON data is an external setting with a cron. StartAsync does not await this work, so startup
 * goes on while jobs are being registered. StopAsync does nothing.
 */
using Sytadex.Nsi.Application.Jobs;
using Sytadex.Nsi.Application.Service.Refbook;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Dto.Refbook;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Quartz;
using System.Text.Json;
using Sytadex.Nsi.Domain.Entities;

namespace Sytadex.Nsi.Application.Initializer
{
    public class RefbookLoadInitializerHostedService : IHostedService
    {
        private readonly IServiceProvider _serviceProvider;

        public RefbookLoadInitializerHostedService(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public Task StartAsync(CancellationToken cancellationToken)
        {
            // The returned task is discarded, so any exception thrown here is not seen by the
            // host.
            DownloadExternalRefbooks();

            return Task.CompletedTask;
        }

        private async Task DownloadExternalRefbooks()
        {
            // The context and the scheduler service live in this scope, which ends when the method
            // returns.
            using var scope = _serviceProvider.CreateScope();
            using var context = scope.ServiceProvider.GetService<NsiDbContext>();

            var refbookLoadSchedulerService = scope.ServiceProvider.GetService<RefbookLoadSchedulerService>();
            // The scheduler is started before any job is added.
            await refbookLoadSchedulerService!.StartAsync();

            var refbookSettings = await context!.RefbookSettings
                .Include(x => x.Refbook)
                .ToListAsync();

            foreach (var item in refbookSettings)
            {
                // As in RefbookSettingService.SaveAsync, only an external setting with a LoadCron
                // schedules a job; a mis setting or an empty cron is skipped.
                var refbookSetting = JsonSerializer.Deserialize<RefbookSettingDataBase>(item.Data) as RefbookSettingDataExternal;
                if (string.IsNullOrEmpty(refbookSetting?.LoadCron))
                    continue;
                // Each job is keyed by the refbook code, and the same code is also stored under
                // "RefbookCode" in the job data.
                await refbookLoadSchedulerService.AddJobAsync(
                    item.Refbook.Code,
                    refbookSetting!.LoadCron,
                    typeof(RefbookLoadJob),
                    new JobDataMap(new Dictionary<string, string>()
                    {
                        { "RefbookCode", item.Refbook.Code }
                    }));
            }
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }
    }
}
