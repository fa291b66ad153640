/*
 * Publishes the rows of a refbook version to Kafka, either at once or after first queuing a
 * background task. Both paths resolve the refbook and version through GetRefbookMetas, then copy
 * the rows into a session temp table built by GetCreateTempTableScript, adding the referenced
 * rows' guid columns for foreign key fields. PublishRefbookAsync reads that table back as JSON,
 * sends one message per row, and flags the last message with an isLast header. When the latest
 * version was published, it then marks the matching audit log entries as published. The temp table
 * exists only on the opened context connection, so every later command must run on that
 * connection.
 */
using Sytadex.Nsi.Application.Exceptions;
using Sytadex.Nsi.Application.Service.Kafka;
using Sytadex.Nsi.Application.Service.QueueTask;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Dto.KafkaEvent;
using Sytadex.Nsi.Dto.PublishEvent;
using Confluent.Kafka;
using Microsoft.EntityFrameworkCore;
using System.Data;
using System.Text;
using System.Text.Json.Nodes;
using Sytadex.Mis.Core.Common.Exceptions;


namespace Sytadex.Nsi.Application.Service.Kafka;

public class KafkaEventService : IKafkaEventService
{
    private readonly NsiDbContext _context;
    private readonly IKafkaProducer _kafkaProducer;
    private readonly IKafkaEventFactoryService _kafkaEventFactoryService;
    private readonly QueueTaskService _queueTaskService;

    public KafkaEventService(NsiDbContext context, IKafkaProducer kafkaProducer, IKafkaEventFactoryService kafkaEventFactoryService, QueueTaskService queueTaskService)
    {
        _context = context;
        _kafkaProducer = kafkaProducer;
        _kafkaEventFactoryService = kafkaEventFactoryService;
        _queueTaskService = queueTaskService;
    }

    /// <summary>
    /// Validates before queuing: it builds the same temp table the publish would use and throws
    /// NoContentException if the table holds no rows, so an empty refbook never creates a task. The
    /// task is saved before it is started, and the returned Guid comes from
    /// QueueTaskService.RunAsync.
    /// </summary>
    public async Task<Guid> QueuePublishRefbookAsync(QueueKafkaEventPublishRefbookRequest queueKafkaEventPublishRefbookRequest, CancellationToken cancellationToken = default)
    {
        var kafkaEventPublishRefbookRequest = new KafkaEventPublishRefbookRequest
        {
            EventName = queueKafkaEventPublishRefbookRequest.EventName,
            RefbookCode = queueKafkaEventPublishRefbookRequest.RefbookCode,
            RefbookVersion = queueKafkaEventPublishRefbookRequest.RefbookVersion,
            TopicName = queueKafkaEventPublishRefbookRequest.TopicName,
            Type = queueKafkaEventPublishRefbookRequest.Type
        };

        var (refbookVersion, tableName, refbook) = await GetRefbookMetas(kafkaEventPublishRefbookRequest, cancellationToken);

        using (var command = _context.Database.GetDbConnection().CreateCommand())
        {
            // Ties the token to the command so that a cancellation also aborts the running SQL
            // statement.
            cancellationToken.Register(() => command.Cancel());

            var script = GetCreateTempTableScript(refbook, tableName, kafkaEventPublishRefbookRequest, refbookVersion);

            command.CommandText = script.script;
            command.CommandType = CommandType.Text;
            // Opened explicitly so the temp table created next stays available to the count query,
            // which runs on the same connection.
            _context.Database.OpenConnection();

            await command.ExecuteNonQueryAsync(cancellationToken);

            command.CommandText = "select count(*) from " + script.tempTableName;

            // count(*) returns a 64-bit integer, hence the cast to long.
            var count = (long)await command.ExecuteScalarAsync(cancellationToken);

            if (count == 0)
            {
                throw new NoContentException($"В справочнике '{queueKafkaEventPublishRefbookRequest.RefbookCode}__{queueKafkaEventPublishRefbookRequest.RefbookVersion}' нет данных");
            }
        }

        var context = new QueueTaskKafkaEventPublishRefbookContext(kafkaEventPublishRefbookRequest.RefbookCode, kafkaEventPublishRefbookRequest.RefbookVersion, kafkaEventPublishRefbookRequest.TopicName, kafkaEventPublishRefbookRequest.EventName, kafkaEventPublishRefbookRequest.Type);

        var queueTask = QueueTaskEntity.New(QueueTaskTypeEnum.KafkaEventPublishRefbook, $"Публикация в Kafka справочника '{kafkaEventPublishRefbookRequest.RefbookCode}' версии '{(string.IsNullOrEmpty(kafkaEventPublishRefbookRequest.RefbookVersion) ? "последняя" : kafkaEventPublishRefbookRequest.RefbookVersion)}' в топик '{kafkaEventPublishRefbookRequest.TopicName}' по событию '{kafkaEventPublishRefbookRequest.EventName}'", context);

        await _context.QueueTasks.AddAsync(queueTask, cancellationToken);
        await _context.SaveChangesAsync(cancellationToken);

        return await _queueTaskService.RunAsync(queueTask, cancellationToken);
    }

    /// <summary>
    /// Throws DomainException when no matching version exists. Otherwise, rows are read from the
    /// temp table and produced one per message, with a single flush after the last one.
    /// </summary>
    public async Task PublishRefbookAsync(KafkaEventPublishRefbookRequest kafkaEventPublishRefbookRequest, CancellationToken cancellationToken = default)
    {
        var (refbookVersion, tableName, refbook) = await GetRefbookMetas(kafkaEventPublishRefbookRequest, cancellationToken);

        if (refbookVersion == null)
        {
            throw new DomainException($"Справочник '{kafkaEventPublishRefbookRequest.RefbookCode}' версии '{(string.IsNullOrWhiteSpace(kafkaEventPublishRefbookRequest.RefbookVersion) ? "последняя" : kafkaEventPublishRefbookRequest.RefbookVersion)}' не найден");
        }

        using (var command = _context.Database.GetDbConnection().CreateCommand())
        {
            cancellationToken.Register(() => command.Cancel());
            
            var script = GetCreateTempTableScript(refbook, tableName, kafkaEventPublishRefbookRequest, refbookVersion);

            command.CommandText = script.script;
            command.CommandType = CommandType.Text;
            _context.Database.OpenConnection();

            await command.ExecuteNonQueryAsync(cancellationToken);

            // A field whose foreign table is the refbook itself marks a self-referencing
            // hierarchy; the first such field is used as the parent link.
            var parentField = refbookVersion.Fields.FirstOrDefault(f => f.ForeignTableName == kafkaEventPublishRefbookRequest.RefbookCode);

            if (parentField == null)
            {
                // Flat refbook: each temp row becomes one JSON object, in no specified order.
                command.CommandText = @$"
select 
	to_json(tmp)
from (
    select * from {script.tempTableName}
) tmp
";
            }
            else
            {
                // Hierarchical refbook: the recursive query starts at roots with a null parent and
                // appends each child's id to its parent's id path in sortable. Ordering by that
                // array therefore lists parents before their children, depth first, and the jsonb
                // minus then drops the helper key. Example: root 1 with child 5, plus root 2, give
                // paths {1}, {1,5}, {2}, emitted as 1, 5, 2. Rows not reachable from a root are
                // not emitted.
                command.CommandText = @$"
select
	to_json(tmp)::jsonb - 'sortable'
from (
	WITH RECURSIVE tree AS (
	  SELECT
	    ARRAY[{script.tempTableName}.{kafkaEventPublishRefbookRequest.RefbookCode}_id::BIGINT] AS sortable,
	    {script.tempTableName}.*
	  FROM {script.tempTableName}
	  WHERE {parentField.Name} IS NULL
	
	  UNION ALL
	
	  SELECT
	    tree.sortable || {script.tempTableName}.{kafkaEventPublishRefbookRequest.RefbookCode}_id::BIGINT,
	    {script.tempTableName}.*
	  FROM {script.tempTableName}, tree
	  WHERE {script.tempTableName}.{parentField.Name} = tree.{kafkaEventPublishRefbookRequest.RefbookCode}_id
	)
	SELECT 
		*
	FROM tree
	ORDER BY sortable
) tmp";
            }

            // Without a topic, the name is nsi. plus the refbook code, so code region gives
            // nsi.region.
            var topicName = !string.IsNullOrWhiteSpace(kafkaEventPublishRefbookRequest.TopicName) ? kafkaEventPublishRefbookRequest.TopicName : "nsi." + kafkaEventPublishRefbookRequest.RefbookCode;
            var version = $"{refbookVersion.Major}.{refbookVersion.Minor}";

            // Materialized once, because the same list is attached to every event.
            var refbookversionMetas = refbookVersion.RefbookVersionMetas.Select(x => new KafkaEvent.RefbookVersionMeta
            {
                Type = x.Type,
                Value = System.Text.Encoding.UTF8.GetString(x.Value)
            }).ToList();

            // The reader is disposed at the end of this block, before the command is reused for
            // the audit update below.
            using (var reader = command.ExecuteReader())
            using (var producer = _kafkaProducer.GetProducer())
            {
                // Reads one row ahead so the loop knows whether the current row is the last one.
                var hasRead = reader.Read();

                if (hasRead)
                {
                    do
                    {
                        var rowJson = reader.GetString(0);
                        var kafkaEvent = _kafkaEventFactoryService.CreatePublishRefbookEvent(kafkaEventPublishRefbookRequest, version, refbookversionMetas, JsonNode.Parse(rowJson));

                        hasRead = reader.Read();

                        var headers = new List<Header>();

                        // Only the final message carries isLast=true; an empty result sends no
                        // messages at all.
                        if(!hasRead)
                        {
                            headers.Add(new Header("isLast", System.Text.Encoding.ASCII.GetBytes("true")));
                        }

                        _kafkaProducer.ProduceEntity(producer, topicName, kafkaEvent, headers);
                    }
                    while (hasRead);
                }

                // Waits for outstanding deliveries; delivery failures are checked only when the
                // producer service is the concrete KafkaProducer.
                producer.Flush(cancellationToken);
                (_kafkaProducer as KafkaProducer)?.ThrowIfDeliveryFailed();
            }

            // Only when the latest, unversioned table was published: audit entries for this table
            // whose primary key was just sent are marked published, so a later New-type publish of
            // a mis refbook skips them.
            if (string.IsNullOrWhiteSpace(kafkaEventPublishRefbookRequest.RefbookVersion))
            {
                command.CommandText = @$"
update nsi_service.audit_log al
set is_published = true
from {script.tempTableName} t
where al.is_published = false
    and al.table_name = '{kafkaEventPublishRefbookRequest.RefbookCode.Replace("'", "''")}'
    and al.table_pk = t.{kafkaEventPublishRefbookRequest.RefbookCode}_id";

                await command.ExecuteNonQueryAsync(cancellationToken);
            }
        }
    }

    /// <summary>
    /// Returns the refbook (null for an unknown code), the version with fields and metas loaded
    /// (null when none matches), and the table name to read from.
    /// </summary>
    private async Task<(RefbookVersionEntity? refbookVersion, string tableName, RefbookEntity refbook)> GetRefbookMetas(KafkaEventPublishRefbookRequest kafkaEventPublishRefbookRequest, CancellationToken cancellationToken)
    {
        var refbook = await _context.Refbooks.Include(x => x.RefbookType).FirstOrDefaultAsync(x => x.Code == kafkaEventPublishRefbookRequest.RefbookCode);

        RefbookVersionEntity refbookVersion;
        string tableName;

 		if(string.IsNullOrWhiteSpace(kafkaEventPublishRefbookRequest.RefbookVersion))
 		{
 		    // Latest version is ordered by Major*100000+Minor, so 3.1 (300001) ranks above 2.15
 		    // (200015); this ordering holds while Minor stays below 100000.
 		    refbookVersion = await _context.RefbookVersions
            	.Include(x => x.Fields)
            	.Include(x => x.RefbookVersionMetas)
            	.Where(x => x.Refbook.Code == kafkaEventPublishRefbookRequest.RefbookCode)
            	.OrderByDescending(x => x.Major * 100000 + x.Minor)
            	.FirstOrDefaultAsync(cancellationToken);

            // The latest data is read from the unsuffixed table nsi. plus the code.
            tableName = "nsi." + kafkaEventPublishRefbookRequest.RefbookCode;
 		}
 		else
 		{
 		    // A specific version is matched as the text Major.Minor, so the request must be
 		    // written exactly like 2.10.
 		    refbookVersion = await _context.RefbookVersions
            	.Include(x => x.Fields)
            	.Include(x => x.RefbookVersionMetas)
            	.FirstOrDefaultAsync(x => x.Refbook.Code == kafkaEventPublishRefbookRequest.RefbookCode && (x.Major.ToString() + "." + x.Minor.ToString()) == kafkaEventPublishRefbookRequest.RefbookVersion, cancellationToken);

            // The versioned name is quoted because it contains a dot, so code region, version 2.10
            // gives nsi."region__2.10"; when no version is found, both suffix parts are empty.
            tableName = $"nsi.\"{kafkaEventPublishRefbookRequest.RefbookCode}__{refbookVersion?.Major}.{refbookVersion?.Minor}\"";
 		}

        return (refbookVersion, tableName, refbook);
    }

    /// <summary>
    /// Returns a create temp table ... as select script together with the temp table's name. For
    /// each field with a foreign table, it left-joins that table and adds its guid column. Example:
    /// field region_id with foreign table region and field id 7 joins nsi.region as region_7 and
    /// adds region_7.region_guid as region_guid.
    /// </summary>
    private (string tempTableName, string script) GetCreateTempTableScript(RefbookEntity refbook, string refbookTable, KafkaEventPublishRefbookRequest kafkaEventPublishRefbookRequest, RefbookVersionEntity refbookVersion)
    {
        var random = new Random();
        const string chars = "abcdefghijklmnopqrstuvwxyz";
        // Five random lowercase letters serve as both the source alias and the temp table suffix,
        // so qzkfa gives tmp_source_table_qzkfa; there are 26^5 possible suffixes.
        var refbookCodeAlias = new string(Enumerable.Repeat(chars, 5).Select(s => s[random.Next(s.Length)]).ToArray());

        var tempTableName = "tmp_source_table_" + refbookCodeAlias;

        // A comma follows the star only when at least one foreign-key field adds a column; the
        // joins are separated by line breaks.
        var script = @$"
create temp table {tempTableName} as
select 
		{refbookCodeAlias}.* {(refbookVersion.Fields.Where(x => !string.IsNullOrWhiteSpace(x.ForeignTableName)).Count() > 0 ? "," : string.Empty)}
        {string.Join(",", refbookVersion.Fields.Where(x => !string.IsNullOrWhiteSpace(x.ForeignTableName)).Select(x => $"{x.ForeignTableName}_{x.Id}.{x.ForeignTableName}_guid as {x.Name.Replace("_id", "_guid")}"))}
	from {refbookTable} as {refbookCodeAlias}
        {string.Join("\r\n", refbookVersion.Fields.Where(x => !string.IsNullOrWhiteSpace(x.ForeignTableName)).Select(x => $"left join nsi.{x.ForeignTableName} as {x.ForeignTableName}_{x.Id} on {refbookCodeAlias}.{x.Name} = {x.ForeignTableName}_{x.Id}.{x.ForeignTableName}_id"))}
";

        // For a New-type publish of a refbook whose type is named mis, only rows with unpublished
        // audit log entries are copied; every other request copies all rows.
        if(kafkaEventPublishRefbookRequest.Type == KafkaEventPublishRefbookTypeEnum.New && refbook.RefbookType.Name == "mis")
        {
            // Single quotes in the refbook code are doubled to fit inside the SQL string literal.
            script += @$"
where {refbookCodeAlias}.{kafkaEventPublishRefbookRequest.RefbookCode}_id in (select table_pk from nsi_service.audit_log where table_name = '{kafkaEventPublishRefbookRequest.RefbookCode.Replace("'", "''")}' and is_published = false)
";
        }

        return (tempTableName, script);
    }
}
