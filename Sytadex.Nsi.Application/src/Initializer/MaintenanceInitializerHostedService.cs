/*
 * Once at host startup, starts the maintenance scheduler and, when a complete "audit_log_vacuum"
 * setting is stored, registers an AuditLogVacuumJob under that setting's name. The setting is read
 * through a DbContext resolved from a scope that lasts only as long as this work.
 */
using Sytadex.Nsi.Application.Jobs;
using Sytadex.Nsi.Application.Service.Maintenance;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Dto.Setting;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Quartz;
using System.Text.Json;

namespace Sytadex.Nsi.Application.Initializer
{
    public class MaintenanceInitializerHostedService : IHostedService
    {
        private readonly IServiceProvider _serviceProvider;

        public MaintenanceInitializerHostedService(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        /// <summary>
        /// The scheduling task is started but not awaited. StartAsync therefore returns a completed
        /// task at once, and host startup doesn't wait for the scheduler or the database query.
        /// </summary>
        public Task StartAsync(CancellationToken cancellationToken)
        {
            StartSchedulerAndAddMaintenanceJobs();
            return Task.CompletedTask;
        }

        private async Task StartSchedulerAndAddMaintenanceJobs()
        {
            // A scope is needed to resolve scoped services such as the DbContext from a singleton
            // hosted service, and both are disposed when the method ends.
            using var scope = _serviceProvider.CreateScope();
            using var context = scope.ServiceProvider.GetService<NsiDbContext>();

            var maintenanceSchedulerService = scope.ServiceProvider.GetService<MaintenanceSchedulerService>();
            await maintenanceSchedulerService.StartAsync();

            var settingAuditLogVacuum = await context.Settings.FirstOrDefaultAsync(x => x.Name == "audit_log_vacuum");
            if (settingAuditLogVacuum != null)
            {
                var settingData = JsonSerializer.Deserialize<SettingDataAuditLogVacuum>(settingAuditLogVacuum.Data);
                // A job is added only when the row exists, its JSON parses, RunCron is non-blank
                // and RetentionDays is set. In every other case nothing is scheduled and no error
                // is raised.
                if (settingData != null && !string.IsNullOrWhiteSpace(settingData.RunCron))
                {
                    if (settingData.RetentionDays != null)
                    {
                        // RetentionDays is stored as a string in the job data map, so 30 becomes
                        // "30".
                        await maintenanceSchedulerService.AddJobAsync(settingAuditLogVacuum.Name, settingData.RunCron, typeof(AuditLogVacuumJob), new JobDataMap(new Dictionary<string, string>()
                        {
                            { "RetentionDays", settingData.RetentionDays.ToString() },
                        }));
                    }
                }
            }
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }
    }
}
