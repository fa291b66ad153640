/*
 * Reads, saves and deletes named settings stored as JSON. The "audit_log_vacuum" setting is also
 * kept in step with a scheduled AuditLogVacuumJob: saving it removes any existing job and re-adds
 * one only when it is a SettingDataAuditLogVacuum with a non-blank cron and a RetentionDays value.
 * Deleting that setting also removes the job.
 */
using Sytadex.Nsi.Application.Jobs;
using Sytadex.Nsi.Application.Service.Maintenance;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.Setting;
using Microsoft.EntityFrameworkCore;
using Quartz;
using System.Collections.Generic;
using System.Text.Json;

namespace Sytadex.Nsi.Application.Service.Setting;

public class SettingService(NsiDbContext context, MaintenanceSchedulerService maintenanceSchedulerService)
{
	private readonly NsiDbContext _context = context;
	private readonly MaintenanceSchedulerService _maintenanceSchedulerService = maintenanceSchedulerService;

	public async Task<SettingDataBase?> GetSettingByNameAsync(
		string name,
		CancellationToken cancellationToken)
	{
		var entity = await _context.Settings
			.FirstOrDefaultAsync(x => x.Name == name);

		if (entity == null)
		{
			return null;
		}

		// The stored JSON is deserialized as the base SettingDataBase type; a missing setting
		// returns null.
		return JsonSerializer.Deserialize<SettingDataBase>(
			entity.Data);
	}

	public async Task<SaveResponse> SaveAsync(
		string name,
		SettingDataBase setting,
		CancellationToken cancellationToken)
	{
		var settingEntity = await _context.Settings
			.FirstOrDefaultAsync(x => x.Name == name);
		// Saving an unknown name inserts a new row, so SaveAsync works as an upsert keyed by name.
		if (settingEntity == null)
		{
			settingEntity = new SettingEntity
			{
				Name = name,
			};
			await _context.Settings.AddAsync(settingEntity);
		}
		settingEntity.Data = JsonSerializer.Serialize(setting);

		if (name == "audit_log_vacuum")
		{
			// The job is always removed first, so a save that lacks a cron or RetentionDays leaves
			// no job scheduled.
			await _maintenanceSchedulerService.RemoveJobAsync(name);
			if (setting is SettingDataAuditLogVacuum auditLogVacuumSetting && !string.IsNullOrWhiteSpace(auditLogVacuumSetting.RunCron))
			{
				if (auditLogVacuumSetting.RetentionDays is not null)
				{
					// RetentionDays is handed to the job as a string in its JobDataMap, and the
					// job is registered under the setting name, which RemoveJobAsync uses.
					await _maintenanceSchedulerService.AddJobAsync(
					name,
					auditLogVacuumSetting.RunCron,
					typeof(AuditLogVacuumJob),
					new JobDataMap(
						new Dictionary<string, string> {
							{ "RetentionDays", auditLogVacuumSetting.RetentionDays.ToString() }
						}
						)
					);
				}
				
			}
		}

		await _context.SaveChangesAsync();


		// The Id is read after SaveChangesAsync so a newly inserted setting gets its generated
		// key.
		return new SaveResponse
		{
			Id = settingEntity.Id
		};
	}

	public async Task DeleteByNameAsync(
		string name,
		CancellationToken cancellationToken)
	{
		var settingEntity = await _context.Settings
			.FirstOrDefaultAsync(x => x.Name == name);

		// Deleting a name that does not exist does nothing, and no job is touched in that case.
		if (settingEntity != null)
		{
			_context.Settings.Remove(settingEntity);
			if (name == "audit_log_vacuum")
			{
				await _maintenanceSchedulerService.RemoveJobAsync(name);
			}
			await _context.SaveChangesAsync();
		}
	}
}
