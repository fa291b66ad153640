/*
 * Serves the audit log in several ways. It lists entries as a paged view with optional refbook
 * code and key filters. It republishes the newest change of one refbook record to Kafka, adding
 * the referenced rows' guids for foreign key fields, and then marks that entry as published. It
 * deletes entries older than a retention period in batches and runs VACUUM on the table, either
 * directly or through a queued task. Entity work goes through the shared NsiDbContext, while the
 * cleanup opens its own Npgsql connection from the configured connection string.
 */
using System.Data.Common;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using AutoMapper;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Service.Kafka;
using Sytadex.Nsi.Application.Service.QueueTask;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.AuditLog;
using Sytadex.Nsi.Dto.KafkaEvent;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Npgsql;

namespace Sytadex.Nsi.Application.Service.AuditLog;

public class AuditLogService : ListService
{
    private readonly NsiDbContext _context;
    private readonly IKafkaProducer _kafkaProducer;
    private readonly ILogger<AuditLogService> _logger;
    private readonly NsiApplicationInitOptions _nsiApplicationInitOptions;
    private readonly QueueTaskService _queueTaskService;

    public AuditLogService(NsiDbContext context, IMapper mapper, IKafkaProducer kafkaProducer, ILogger<AuditLogService> logger, NsiApplicationInitOptions nsiApplicationInitOptions, QueueTaskService queueTaskService) : base(mapper)
    {
        _context = context;
        _kafkaProducer = kafkaProducer;
        _logger = logger;
        _nsiApplicationInitOptions = nsiApplicationInitOptions;
        _queueTaskService = queueTaskService;
    }

    public async Task<PageList<AuditLogView>> ListViewAsync(AuditLogRequest auditLogRequest,
        CancellationToken cancellationToken)
    {
        var items = FilterListQuery(_context.AuditLogs.AsQueryable(), auditLogRequest);
        return await PageListAsync<AuditLogView, AuditLogEntity>(items, auditLogRequest, cancellationToken);
    }

    /// <summary>
    /// The refbook code is converted to snake_case to match TableName. The newest ChangeDate wins.
    /// The refbook version is ranked by Major*100000+Minor, so version 2.3 (200003) ranks above
    /// 1.99 (100099).
    /// </summary>
    public async Task PublishLastRefbookRecordAsync(AuditLogPublishLastRequest auditLogPublishLastRequest,
        CancellationToken cancellationToken = default)
    {
        // Взять запись audit_log с последним изменением для справочника/записи по идентификатору
        var auditLog = await _context.AuditLogs
            .Where(x => x.TableName == auditLogPublishLastRequest.RefbookCode.ToSnakeCase() &&
                        x.TablePk == auditLogPublishLastRequest.RefbookPk).OrderByDescending(x => x.ChangeDate)
            .FirstOrDefaultAsync();

        // Берем запись самой последней версии справочника
        var refbookVersion = await _context.RefbookVersions
            .Include(x => x.Fields)
            .Include(x => x.RefbookVersionMetas)
            .Where(x => x.Refbook.Code == auditLog.TableName)
            .OrderByDescending(x => x.Major * 100000 + x.Minor)
            .FirstOrDefaultAsync();

        var kafkaEvent = _kafkaProducer.KafkaEventFactoryService.CreateByAuditLog(auditLog, refbookVersion);

        // The loop below adds keys to this object in place, so they are part of the event that is
        // later produced.
        var jsonObject = kafkaEvent.EventData as JsonObject;

        // Дополнить события для отправки, добавив идентификаторы вместо ссылок
        foreach (var field in refbookVersion.Fields.Where(x => !string.IsNullOrWhiteSpace(x.ForeignTableName)))
        {
            // Only a trailing _id is replaced before camel-casing, so a field region_id gives the
            // camel-case form of region_guid.
            var camelName = Regex.Replace(field.Name, "_id$", "_guid").ToCamelCase();
            // Fields whose camel-cased name is absent from the event are skipped, and no lookup is
            // run for them.
            if (jsonObject[field.Name.ToCamelCase()] != null)
            {
                // The query reads <table>_guid from nsi.<table> by <table>_id. Single quotes in
                // the value are doubled so it stays one SQL string literal.
                var cmd =
                    $"select {field.ForeignTableName}_guid from nsi.{field.ForeignTableName} where {field.ForeignTableName}_id = '{jsonObject[field.Name.ToCamelCase()].ToString().Replace("'", "''")}';";
                Func<DbDataReader, Guid> func = r => r.GetGuid(0);
                // The reader maps column 0 to a Guid, and only the first matching row is used.
                var value = _context
                    .RawSqlQuery(cmd, func).FirstOrDefault();
                // JsonObject.Add throws if the key already exists, which would stop the publish
                // before Produce and before the flag is saved.
                jsonObject.Add(camelName,
                    value);
            }
        }

        // The topic is "nsi." plus the snake_case table name. CancellationToken.None means the
        // caller's token does not cancel the send.
        _kafkaProducer.Produce("nsi." + auditLog.TableName, kafkaEvent, CancellationToken.None);
        // The flag is set and saved only after Produce returns without throwing.
        auditLog.IsPublished = true;
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Both filters are optional and combine with AND. Unlike the publish path, RefbookCode is
    /// compared to TableName as given, without snake_case conversion.
    /// </summary>
    private IQueryable<AuditLogEntity> FilterListQuery(IQueryable<AuditLogEntity> queryItems,
        AuditLogRequest auditLogRequest)
    {
        if (!string.IsNullOrWhiteSpace(auditLogRequest.RefbookCode))
        {
            queryItems = queryItems.Where(x => x.TableName == auditLogRequest.RefbookCode);
        }

        if (auditLogRequest.RefbookPk.HasValue)
        {
            queryItems = queryItems.Where(x => x.TablePk == auditLogRequest.RefbookPk);
        }

        return queryItems;
    }

    /// <summary>
    /// Удаление устаревших записей журнала операций и выполнение VACUUM
    /// </summary>
    /// <param name="auditLogVacuumRequest"></param>
    /// <param name="cancellationToken"></param>
    public async Task VacuumRunAsync(AuditLogVacuumRequest auditLogVacuumRequest, CancellationToken cancellationToken)
    {
        // This connection is separate from NsiDbContext and is opened before RetentionDays is
        // checked, so an invalid value still opens and then disposes it.
        await using var connection = new NpgsqlConnection(_nsiApplicationInitOptions.NsiConnectionString);
        await connection.OpenAsync(cancellationToken);

        // Проверяем что значение RetentionDays корректное
        if (auditLogVacuumRequest.RetentionDays <= 0)
        {
            _logger.LogWarning("Передано некорректное значение RetentionDays. Очистка журнала операций не будет выполнена");
            return;
        }

        // Удаляем записи старше указанного количества дней
        var cutoffDate = DateTime.UtcNow.Date.AddDays(-auditLogVacuumRequest.RetentionDays);

        // The cutoff is UTC midnight today minus RetentionDays, so with 7 on day D, rows with
        // ts_change before midnight of day D−7 are removed.
        _logger.LogInformation($"Удаление записей audit_log старше {cutoffDate:dd.MM.yyyy} (хранение записей последних {auditLogVacuumRequest.RetentionDays} дней)");

        // Удаляем записи пакетами, чтобы не блокировать таблицу надолго
        var deleteBatchSize = 100000;
        var totalDeleted = 0;
        int deleted;

        // The loop repeats while a full batch is deleted. For example, 250000 old rows take
        // batches of 100000, 100000 and 50000, while exactly 200000 rows end with a third batch
        // that deletes 0. Each DELETE is its own statement, so a failure in a later batch leaves
        // earlier batches deleted, and that exception propagates.
        do
        {
            var deleteCmd = new NpgsqlCommand(@"DELETE FROM nsi_service.audit_log 
WHERE audit_log_id IN (SELECT audit_log_id FROM nsi_service.audit_log WHERE ts_change < @cutoffDate LIMIT @deleteBatchSize)", connection);

            try
            {
                deleteCmd.Parameters.AddWithValue("@cutoffDate", cutoffDate);
                deleteCmd.Parameters.AddWithValue("@deleteBatchSize", deleteBatchSize);

                deleted = await deleteCmd.ExecuteNonQueryAsync(cancellationToken);
                totalDeleted += deleted;
            }
            finally
            {
                if (deleteCmd != null)
                {
                    await deleteCmd.DisposeAsync();
                }
            }
        } while (deleted == deleteBatchSize);

        _logger.LogInformation($"Удалено {totalDeleted} записей из audit_log");

        // Выполняем VACUUM для освобождения места
        try
        {
            _logger.LogInformation("Запуск VACUUM для audit_log");

            // PostgreSQL does not allow VACUUM inside a transaction block, so it runs as a plain
            // statement on this connection.
            var deleteCmd = new NpgsqlCommand("VACUUM nsi_service.audit_log", connection);
            try
            {
                await deleteCmd.ExecuteNonQueryAsync(cancellationToken);
                _logger.LogInformation("VACUUM для audit_log успешно выполнен");
            }
            finally
            {
                if (deleteCmd != null)
                {
                    await deleteCmd.DisposeAsync();
                }
            }
        }
        catch (Exception e)
        {
            // VACUUM errors are only logged, so the deletions stand and the method returns
            // normally.
            _logger.LogError(e, "Ошибка при VACUUM для audit_log");
        }
    }

    /// <summary>
    /// The task, holding the retention days, is saved before RunAsync is called, and the Guid that
    /// RunAsync returns is passed back to the caller.
    /// </summary>
    public async Task<Guid> VacuumQueueRunAsync(AuditLogVacuumRequest auditLogVacuumRequest,
        CancellationToken cancellationToken = default)
    {
        var queueTask = QueueTaskEntity.New(QueueTaskTypeEnum.AuditLogVacuum,
            $"Очистка журнала операций (хранение последних {auditLogVacuumRequest.RetentionDays} дней)",
            new QueueTaskAuditLogVacuumContext(auditLogVacuumRequest.RetentionDays));

        await _context.QueueTasks.AddAsync(queueTask, cancellationToken);
        await _context.SaveChangesAsync(cancellationToken);

        return await _queueTaskService.RunAsync(queueTask, cancellationToken);
    }
}
