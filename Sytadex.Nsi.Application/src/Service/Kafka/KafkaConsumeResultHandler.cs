/*
 * Merges batches of Kafka refbook events into the PostgreSQL tables nsi.{code} and then passes the
 * resulting changes on. Handle parses each message, groups the messages by refbook code and hands
 * each group to HandleItemsRefbook, with one connection shared by the whole batch. That method
 * reads the latest version's field list, which is cached per code for 30 seconds and may raise the
 * minor version. It stages the records in temp tables, maps foreign guids to local ids, updates
 * changed rows and inserts unseen ones. When any row changed, it removes old versions, runs the
 * protocols bound to the refbook and republishes the latest audit-log state of those rows to
 * Kafka.
 */
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Protocol.RunEvent;
using Sytadex.Nsi.Application.Protocol.Values;
using Sytadex.Nsi.Application.Service.Protocol;
using Sytadex.Nsi.Application.Service.Refbook;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto.KafkaEvent;
using Confluent.Kafka;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Npgsql;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Sytadex.Nsi.Application.Service.Kafka
{
    /// <summary>
    /// One instance keeps the field cache in cacheRefbookFields across Handle calls. Raw SQL goes
    /// through the connection that Handle opens, while EF work takes a DbContext from a fresh
    /// service scope.
    /// </summary>
    public class KafkaConsumeResultHandler
    {
        private readonly NsiApplicationInitOptions _nsiApplicationInitOptions;
        private readonly ILogger<KafkaConsumeResultHandler> _logger;
        private readonly IServiceProvider _serviceProvider;

        public KafkaConsumeResultHandler(NsiApplicationInitOptions nsiApplicationInitOptions, ILogger<KafkaConsumeResultHandler> logger, IServiceProvider serviceProvider)
        {
            _nsiApplicationInitOptions = nsiApplicationInitOptions;
            _logger = logger;
            _serviceProvider = serviceProvider;
        }

        public void Handle(IEnumerable<Confluent.Kafka.ConsumeResult<Confluent.Kafka.Ignore, string>> consumeResults, NsiApplicationInitNsiSytadexDataSourceKafkaOptions kafkaConsumerOptions)
        {
            // The connection lives for one Handle call and every group in the batch shares it, so
            // the temp tables created for one refbook code stay visible until it closes.
            using (var conn = new NpgsqlConnection(_nsiApplicationInitOptions.NsiConnectionString))
            {
                conn.Open();
                // Пакеты по справочникам
                var items = consumeResults.Select(x =>
                {
                    // Parsing runs when ToList materialises the sequence, which is before any
                    // per-group try. A message with invalid JSON, or with no eventName or
                    // eventType, throws out of Handle, and no group of the batch is processed.
                    var dataJson = JsonNode.Parse(x.Value);
                    var result = new ConsumeResult
                    {
                        RefbookCode = dataJson["eventName"].GetValue<string>(),
                        EventType = dataJson["eventType"].GetValue<string>().ToLower(),
                        JsonData = dataJson["eventData"]
                    };
                    // The version is read from modelVersion and then from varVersion; if neither
                    // holds a string, RefbookVersion stays null.
                    try
                    {
                        result.RefbookVersion = dataJson["modelVersion"].GetValue<string>(); // Версия для MIS
                    }
                    catch (Exception e)
                    {
                        try
                        {
                            result.RefbookVersion = dataJson["varVersion"].GetValue<string>(); // Версия для КИС
                        }
                        catch (Exception ex)
                        {
                        }
                    }

                    return result;
                }).ToList().GroupBy(x => x.RefbookCode);

                // Each group has its own try, so a failing refbook is logged and the remaining
                // groups still run.
                foreach (var item in items)
                {
                    var refbookCode = item.Key;
                    try
                    {
                        // The whole group takes the version of its first message; later messages
                        // in the group that carry another version do not change it.
                        var refbookVersion = item.First().RefbookVersion;
                        _logger.LogInformation("Загрузка записи справочника " + refbookCode);
                        if (item.Count() > 0)
                        {
                            // Обработка пакета записей по справочнику
                            HandleItemsRefbook(refbookCode, refbookVersion, item.Select(x => x), conn);
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError("Ошибка загрузка записи справочника " + refbookCode + ". Exception: " + ex.Message);
                    }
                }
            }
        }

        private void HandleItemsRefbook(string refbookCode, string newRefbookVersion, IEnumerable<ConsumeResult> items, NpgsqlConnection sqlConnection)
        {
            // The code is spliced into table, column and procedure names throughout, so only word
            // characters are accepted; a null code becomes empty and is rejected too.
            if (!Regex.IsMatch(refbookCode ?? string.Empty, @"^\w+$"))
            {
                _logger.LogError("Недопустимый код справочника: '" + refbookCode + "'");
                return;
            }

            // A cache miss loads the fields and version from the database and then applies
            // LoadNewVersion. Within 30 seconds of a load the cached entry is reused and
            // LoadNewVersion is not called, so a newer minor version in the messages is only acted
            // on at the next reload.
            if (!cacheRefbookFields.TryGetValue(refbookCode, out CacheFields cacheField))
            {
                cacheField = GetRefbookFields(sqlConnection, refbookCode);
                cacheRefbookFields.TryAdd(refbookCode, cacheField);

                LoadNewVersion(sqlConnection, refbookCode, cacheField, newRefbookVersion);
            }
            else
            {
                // An entry older than 30 seconds by the local clock is replaced with a fresh read,
                // followed again by the minor version check.
                var dif = DateTime.Now - cacheField.LastDate;
                if (dif.TotalSeconds > 30)
                {
                    cacheRefbookFields.TryRemove(refbookCode, out cacheField);
                    cacheField = GetRefbookFields(sqlConnection, refbookCode);
                    cacheRefbookFields.TryAdd(refbookCode, cacheField);

                    LoadNewVersion(sqlConnection, refbookCode, cacheField, newRefbookVersion);
                }
            }
            // The integer key {code}_id is left out, because it is produced by the target table
            // and never comes from a message.
            var fields = cacheField.Fields.Where(x => x.Name != refbookCode + "_id").ToList();
            // These are the cached objects, so the rename is kept in the cache. For example,
            // department_id with a foreign table becomes department_guid of type uuid, matching
            // the guid sent in the message. A name already ending in _guid contains no _id, so
            // later passes leave it unchanged.
            fields.ForEach(x =>
            {
                if (!string.IsNullOrWhiteSpace(x.ForeignTableName))
                {
                    x.Name = x.Name.Replace("_id", "_guid");
                    x.DataType = "uuid";
                }
            });
            // Simple fields are copied as they are; foreign fields are resolved from guid to local
            // id by the joins built below.
            var simpleFields = fields.Where(x => string.IsNullOrWhiteSpace(x.ForeignTableName));
            var foreignFields = fields.Where(x => !string.IsNullOrWhiteSpace(x.ForeignTableName));

            // Создание временной таблицы
            var sqlCreateTempTable = $@"
create temp table tmp_{refbookCode}({string.Join(", ", fields.Select(f => $"{f.Name} {f.DataType}"))}, event_type text);";
            // Example: the fields code text and department_guid uuid give tmp_x(code text,
            // department_guid uuid, event_type text), where x is the refbook code. The extra
            // event_type column receives the last value of each tuple built by InsertItemData.
            ExecuteSqlRaw(sqlConnection, sqlCreateTempTable);

            // Вставка исходных данных во временную таблицу
            var sqlInserts = @$"
insert into tmp_{refbookCode}({string.Join(", ", fields.Select(f => f.Name))}, event_type) values ";
            // Rows are sent in multi-row inserts of 500. The flag first marks whether a separator
            // is needed, and after a flush both first and the builder are reset. For 1200 items
            // this runs three statements of 500, 500 and 200 rows.
            var tmpSqlInserts = new StringBuilder(sqlInserts);
            bool first = false;
            int i = 0;
            foreach (var data in items)
            {
                if (!first)
                {
                    first = true;
                }
                else
                {
                    tmpSqlInserts.Append(", ");
                }

                tmpSqlInserts.AppendLine(InsertItemData(refbookCode, fields, data));

                i++;
                if (i >= 500)
                {
                    i = 0;
                    first = false;
                    ExecuteSqlRaw(sqlConnection, tmpSqlInserts.ToString());
                    tmpSqlInserts = new StringBuilder(sqlInserts);
                }
            }
            // Sends the remainder; when the count is an exact multiple of 500, i is zero and no
            // empty statement is sent.
            if (i > 0)
            {
                ExecuteSqlRaw(sqlConnection, tmpSqlInserts.ToString());
            }

            // Each foreign field gets a left join on its table's {foreign}_guid column under the
            // alias tmp_{index}, and that table's {foreign}_id is selected under the field's _id
            // name. For example, department_guid joins nsi.department as tmp_0 and yields
            // tmp_0.department_id as department_id. A guid with no match gives a null id rather
            // than dropping the row.
            var sqlTempDataPrepare = @$"
create temp table tmp_action_{refbookCode} as
select
    {string.Join(", ", simpleFields.Select(x => "t." + x.Name))}
    {(foreignFields.Count() > 0 ? ", " : "")}
    {string.Join(", ", foreignFields.Select((x, i) => $"tmp_{i}.{x.ForeignTableName}_id as {x.Name.Replace("_guid", "_id")}"))}
from tmp_{refbookCode} t
    {string.Join("\n", foreignFields.Select((x, i) => $"left join nsi.{x.ForeignTableName} as tmp_{i} on t.{x.Name} = tmp_{i}.{x.ForeignTableName}_guid"))};";
            ExecuteSqlRaw(sqlConnection, sqlTempDataPrepare);

            // обновление страых записей
            var sqlUpdate = @$"
update nsi.{refbookCode} as s
set
    {string.Join(", ", fields.Select(x => string.IsNullOrWhiteSpace(x.ForeignTableName) ? $"{x.Name} = d.{x.Name}" : $"{x.Name.Replace("_guid", "_id")} = d.{x.Name.Replace("_guid", "_id")}"))}
from tmp_action_{refbookCode} as d
where coalesce(s.{refbookCode}_guid, '00000000-0000-0000-0000-000000000000'::uuid) = coalesce(d.{refbookCode}_guid, '00000000-0000-0000-0000-000000000000'::uuid)
    and (
        {string.Join("\nor ", fields.Where(x => x.Name != refbookCode + "_guid").Select(x => string.IsNullOrWhiteSpace(x.ForeignTableName) ? (x.DataType == "uuid" ? $"coalesce(s.{x.Name}, '00000000-0000-0000-0000-000000000000'::uuid) != coalesce(d.{x.Name}, '00000000-0000-0000-0000-000000000000'::uuid)" : $"s.{x.Name} is distinct from d.{x.Name}") : $"s.{x.Name.Replace("_guid", "_id")} is distinct from d.{x.Name.Replace("_guid", "_id")}"))}
    )
returning {refbookCode}_id;";
            // Rows are matched by {code}_guid and updated only when at least one other column
            // differs, so unchanged records return no id and trigger nothing downstream. Plain
            // columns are compared with is distinct from, which treats two nulls as equal; plain
            // uuid columns use coalesce and !=; foreign columns compare their resolved ids. The
            // returned {code}_id values collect the changed rows.
            var updatedItems = RawSqlQuery(sqlConnection, sqlUpdate, reader => reader.GetInt32(0));

            // Добавление новых записей
            var sqlInsert = @$"
insert into nsi.{refbookCode}(
    {string.Join(", ", simpleFields.Select(x => x.Name))}
    {(foreignFields.Count() > 0 ? ", " : "")}
    {string.Join(", ", foreignFields.Select(x => x.Name.Replace("_guid", "_id")))}
)
select
    {string.Join(", ", simpleFields.Select(x => x.Name))}
    {(foreignFields.Count() > 0 ? ", " : "")}
    {string.Join(", ", foreignFields.Select(x => x.Name.Replace("_guid", "_id")))}
from tmp_action_{refbookCode}
where {refbookCode}_guid not in (select {refbookCode}_guid from nsi.{refbookCode} where {refbookCode}_guid is not null)
returning {refbookCode}_id;";
            // Only rows whose guid is absent from the table are inserted, so a staged row is a
            // candidate either for the update above or for this insert, never both. The subquery
            // drops null guids because NOT IN against a list holding a null is never true. A
            // staged row with a null guid is not inserted either.
            var insertedItems = RawSqlQuery(sqlConnection, sqlInsert, reader => reader.GetInt32(0));

            var mergedItems = updatedItems.Concat(insertedItems);
            // The follow-up steps run only when some row changed, and they use the combined ids of
            // updated and inserted rows. No explicit transaction surrounds the statements above,
            // so each one is committed as it executes, and a failure in these steps leaves the
            // table changes in place.
            if (mergedItems.Count() > 0)
            {
                // The version string must be integers in the form "major.minor" and must name a
                // stored version of this refbook. Otherwise the exception ends this group in
                // Handle before the protocols run and before publishing.
                RemoveOldVersions(sqlConnection, refbookCode, newRefbookVersion);
                ExecuteRelatedProtocols(sqlConnection, refbookCode, mergedItems);
                PublishToKafka(refbookCode, mergedItems);
            }
        }

        private void RemoveOldVersions(NpgsqlConnection sqlConnection, string refbookCode, string newRefbookVersion)
        {
            using (var scope = _serviceProvider.CreateScope())
            using (var context = scope.ServiceProvider.GetService<NsiDbContext>())
            {
                // Example: "3.7" parses to major 3 and minor 7; any parts after the second are
                // ignored.
                var newVersionMajor = int.Parse(newRefbookVersion.Split(".")[0]);
                var newVersionMinor = int.Parse(newRefbookVersion.Split(".")[1]);
                var newRefbookVersionEntity = context.RefbookVersions.Include(x => x.Refbook).FirstOrDefault(x => x.Refbook.Code == refbookCode && x.Major == newVersionMajor && x.Minor == newVersionMinor);
                // The async service call is waited on synchronously, so this method returns only
                // after the old versions are removed.
                RefbookVersionService.RemoveOldVersions(context, newRefbookVersionEntity.Refbook, newRefbookVersionEntity.Id).Wait();
            }
        }

        private void ExecuteRelatedProtocols(NpgsqlConnection sqlConnection, string refbookCode, IEnumerable<int> mergedItems)
        {
            using (var scope = _serviceProvider.CreateScope())
            using (var context = scope.ServiceProvider.GetService<NsiDbContext>())
            {
                // Ordering by Major * 100_000 + Minor ranks 3.12 (300012) above 3.9 (300009), and
                // 4.0 (400000) above both, as long as minors stay under 100000.
                var lastRefbookVersion = context.RefbookVersions.Where(x => x.Refbook.Code == refbookCode).OrderByDescending(x => x.Major * 100_000L + x.Minor).FirstOrDefault();
                var refbookVersionFields = context.RefbookVersionFields.Where(x => x.RefbookVersionId == lastRefbookVersion.Id).ToList().Select(x => new ProtocolValueContextBase.RefbookVersionField
                {
                    Name = x.Name,
                    DataType = x.DataType
                });

                // jsonb @> with an array on the right holds when each of its three objects is
                // contained in some element of RunEvents. Those objects are one with the run event
                // type name in "!t", one with this MisRefbookCode and one with Disabled false.
                // Only Id and Name are loaded.
                var protocols = context.Protocols.FromSqlRaw(@$"
select *
from nsi_service.protocol
where data->'RunEvents'@>'[{{{{""!t"":""{nameof(MisRefbookEntityChangeProtocolRunEvent)}""}}}}, {{{{""MisRefbookCode"":""{refbookCode}""}}}}, {{{{""Disabled"": false}}}}]'").Select(x => new { x.Id, x.Name }).ToList();
                if (protocols.Count > 0)
                {
                    _logger.LogInformation("Начало выполнения связанных протоколов");

                    // Audit entries are read only when a protocol matches. A delete ("D") is
                    // represented by its original data, and every other action by its new data.
                    var auditRecords = GetAuditRecords(refbookCode, mergedItems, context).Select(x => new JsonChangeRecordsProtocolValueContext.Record
                    {
                        Action = x.Action,
                        Data = JsonNode.Parse(x.Action != "D" ? x.NewData : x.OriginalData)
                    }).ToList();
                    // All protocols get the same context map, with the change records under the
                    // key {code}_changes.
                    var contexts = new Dictionary<string, ProtocolValueContextBase>
                    { { $"{refbookCode}_changes", new JsonChangeRecordsProtocolValueContext(auditRecords, refbookVersionFields) } };
                    // Each protocol runs in its own scope and is waited on synchronously; a
                    // failure is logged with the protocol name only, and the next protocol still
                    // runs.
                    foreach (var pr in protocols)
                    {
                        try
                        {
                            using (var scope1 = _serviceProvider.CreateScope())
                            {
                                var protocolService = scope1.ServiceProvider.GetService<ProtocolService>();
                                protocolService.ExecuteAsync(pr.Id, contexts).Wait();
                            }
                        }
                        catch (Exception ex)
                        {
                            _logger.LogError($"Ошибка выполнения протокола: '{pr.Name}'");
                        }
                    }
                }
            }
        }

        private void PublishToKafka(string refbookCode, IEnumerable<int> mergedItems)
        {
            // Any failure here, including one from a single event, is logged and stops publishing
            // for the rest of this refbook. It does not affect the saved data or Handle's other
            // groups.
            try
            {
                _logger.LogInformation("Начало публикации в Kafka записей справочника '" + refbookCode + "'");

                using (var scope = _serviceProvider.CreateScope())
                using (var context = scope.ServiceProvider.GetService<NsiDbContext>())
                {
                    var kafkaProducer = scope.ServiceProvider.GetService<IKafkaProducer>();
                    var kafkaEventFactoryService = scope.ServiceProvider.GetService<IKafkaEventFactoryService>();
                    // When EmptyKafkaEventFactoryService is registered, the method returns before
                    // reading any audit entries.
                    if (kafkaEventFactoryService is EmptyKafkaEventFactoryService)
                    {
                        return;
                    }

                    var auditRecords = GetAuditRecords(refbookCode, mergedItems, context);
                    // Loads the newest version with its Fields and RefbookVersionMetas, using the
                    // same major-minor ordering as ExecuteRelatedProtocols. Its fields carry the
                    // stored _id names, not the renamed guid names used during staging.
                    var lastRefbookVersion = context.RefbookVersions.Include(x => x.Fields).Include(x => x.RefbookVersionMetas).Where(x => x.Refbook.Code == refbookCode).OrderByDescending(x => x.Major * 100_000L + x.Minor).FirstOrDefault();

                    // events is deferred, so every enumeration below calls CreateByAuditLog again.
                    // The guid fields are added to the objects of the final loop, which are the
                    // ones produced.
                    var events = auditRecords.Select(x =>
                    {
                        return kafkaEventFactoryService.CreateByAuditLog(x, lastRefbookVersion);
                    });
                    using (var producer = kafkaProducer.GetProducer())
                    {
                        var cache = new Dictionary<string, Dictionary<int, Guid>>();
                        // For each foreign field, the ids present in the events are collected, and
                        // one query per field maps them to guids of the foreign table, keyed by
                        // the ToCamelCase form of the field name. A field with no ids is skipped,
                        // which also avoids an empty IN list.
                        foreach (var field in lastRefbookVersion.Fields.Where(x => !string.IsNullOrWhiteSpace(x.ForeignTableName)))
                        {
                            var ids = events.Select(x => (x.EventData as JsonObject)[field.Name.ToCamelCase()]?.GetValue<int>()).Where(x => x.HasValue);
                            if (ids.Count() > 0)
                            {
                                cache.Add(field.Name.ToCamelCase(), context.RawSqlQuery($@"
select distinct {field.ForeignTableName}_id, {field.ForeignTableName}_guid
from nsi.{field.ForeignTableName} 
where {field.ForeignTableName}_id in ({string.Join(",", ids)})", r => new
                                {
                                    Id = r.GetInt32(0),
                                    Guid = r.GetGuid(1)
                                }).ToDictionary(x => x.Id, x => x.Guid));
                            }
                        }
                        foreach (var ev in events)
                        {
                            var obj = ev.EventData as JsonObject;
                            foreach (var field in lastRefbookVersion.Fields.Where(x => !string.IsNullOrWhiteSpace(x.ForeignTableName)))
                            {
                                // An event gets a guid only when it has a value for the field and
                                // that id was found. The new key is the ToCamelCase form of the
                                // name with a trailing _id replaced by _guid, so department_id
                                // adds the form of department_guid.
                                if (obj[field.Name.ToCamelCase()] != null && cache.TryGetValue(field.Name.ToCamelCase(), out Dictionary<int, Guid> foreignCacheById) && foreignCacheById.TryGetValue(obj[field.Name.ToCamelCase()].GetValue<int>(), out Guid guid))
                                {
                                    obj.Add(Regex.Replace(field.Name, "_id$", "_guid").ToCamelCase(), guid);
                                }
                            }
                            // Every event goes to the topic named nsi. followed by the refbook
                            // code.
                            kafkaProducer.ProduceEntity(producer, "nsi." + refbookCode, ev);
                        }
                        // Flush waits for the queued messages to be delivered before the producer
                        // is disposed.
                        producer.Flush();
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError($"Ошибка публикации в Kafka записей справочника '{refbookCode}', Exception: '{ex.Message}'");
            }
        }

        private static List<AuditLogEntity> GetAuditRecords(string refbookCode, IEnumerable<int> mergedItems, NsiDbContext context)
        {
            // An empty id list returns without a query, since an empty IN () is invalid SQL.
            if (mergedItems.Count() == 0)
            {
                return new List<AuditLogEntity>();
            }
            // The inner query finds the latest ts_change for each listed table_pk of this table,
            // and the join returns the log entries at that time. If several entries of one row
            // share that latest ts_change, all of them come back.
            return context.AuditLogs.FromSqlRaw(@$"
select audit_log.*
from nsi_service.audit_log 
	join (
		select
			table_pk,
			max(ts_change) as ts_change
		from (
		    select * 
		    from nsi_service.audit_log
			    where table_name = '{refbookCode}'
				    and table_pk in ({string.Join(", ", mergedItems)})
		) tmp
		group by table_pk
	) last_log on audit_log.table_pk = last_log.table_pk 
		and audit_log.ts_change = last_log.ts_change
		and audit_log.table_name = '{refbookCode}'").ToList();
        }

        /// <summary>
        /// Builds one parenthesised tuple whose values follow the order of fields, matching the
        /// column list of the insert, and ends it with the quoted event type for the event_type
        /// column. Each value is read from JsonData under field.Name.Transform(refbookCode), and a
        /// missing or JSON null entry writes null.
        /// </summary>
        private string InsertItemData(string refbookCode, List<RefbookVersionField> fields, ConsumeResult item)
        {
            var sb = new StringBuilder();
            sb.Append("(");
            for (var i = 0; i < fields.Count; i++)
            {
                var field = fields[i];
                if (i > 0)
                {
                    sb.Append(",");
                }

                // Foreign fields come through the uuid case, since HandleItemsRefbook has set
                // their type to uuid.
                switch (field.DataType)
                {
                    case "integer":
                        if (item.JsonData[field.Name.Transform(refbookCode)] == null)
                        {
                            sb.Append("null");
                            continue;
                        }
                        // Integers are read as long, so values beyond the int range still print
                        // digit for digit.
                        sb.Append($"{item.JsonData[field.Name.Transform(refbookCode)].GetValue<long>()}");
                        break;
                    case "numeric":
                        if (item.JsonData[field.Name.Transform(refbookCode)] == null)
                        {
                            sb.Append("null");
                            continue;
                        }
                        // The invariant culture keeps a dot as the decimal separator, so 12.5
                        // stays 12.5 rather than 12,5 under a comma culture.
                        sb.Append(item.JsonData[field.Name.Transform(refbookCode)].GetValue<decimal>().ToString(System.Globalization.CultureInfo.InvariantCulture));
                        break;
                    case "boolean":
                        if (item.JsonData[field.Name.Transform(refbookCode)] == null)
                        {
                            sb.Append("null");
                            continue;
                        }
                        // A C# bool prints as True or False, which PostgreSQL accepts.
                        sb.Append($"{item.JsonData[field.Name.Transform(refbookCode)].GetValue<bool>()}");
                        break;
                    case "text":
                        if (item.JsonData[field.Name.Transform(refbookCode)] == null)
                        {
                            sb.Append("null");
                            continue;
                        }
                        // Single quotes are doubled for the SQL literal, so it's becomes 'it''s'.
                        sb.Append($"'{item.JsonData[field.Name.Transform(refbookCode)].GetValue<string>().Replace("'", "''")}'");
                        break;
                    case "character varying":
                        if (item.JsonData[field.Name.Transform(refbookCode)] == null)
                        {
                            sb.Append("null");
                            continue;
                        }
                        sb.Append($"'{item.JsonData[field.Name.Transform(refbookCode)].GetValue<string>().Replace("'", "''")}'");
                        break;
                    case "uuid":
                        if (item.JsonData[field.Name.Transform(refbookCode)] == null)
                        {
                            sb.Append("null");
                            continue;
                        }
                        // The Guid prints in its hyphenated form inside quotes, which PostgreSQL
                        // casts to the uuid column.
                        sb.Append($"'{item.JsonData[field.Name.Transform(refbookCode)].GetValue<System.Guid>()}'");
                        break;
                    case "date":
                        if (item.JsonData[field.Name.Transform(refbookCode)] == null)
                        {
                            sb.Append("null");
                        }
                        else
                        {
                            // Only the date part is kept; the yyyyMMdd format and to_date drop the
                            // time of day.
                            sb.Append($"to_date('{item.JsonData[field.Name.Transform(refbookCode)].GetValue<DateTime>().ToString("yyyyMMdd")}', 'YYYYMMDD')");
                        }
                        break;
                    default:
                        break;
                }
            }
            // A null event type yields '' here.
            sb.Append($", '{item.EventType?.Replace("'", "''")}')");
            return sb.ToString();
        }

        private void LoadNewVersion(NpgsqlConnection sqlConnection, string refbookCode, CacheFields cacheField, string newRefbookVersion)
        {
            // The procedure is called only when the major versions match and the new minor is
            // higher. With a stored 3.4, a message version 3.6 calls it with 6, while 3.4, 3.3 or
            // 4.0 do nothing. A null or blank new version skips the check, and a stored
            // LastVersion of null throws.
            if (!string.IsNullOrWhiteSpace(refbookCode) && !string.IsNullOrWhiteSpace(newRefbookVersion))
            {
                var lastVersionMajor = int.Parse(cacheField.LastVersion.Split(".")[0]);
                var lastVersionMinor = int.Parse(cacheField.LastVersion.Split(".")[1]);
                var newVersionMajor = int.Parse(newRefbookVersion.Split(".")[0]);
                var newVersionMinor = int.Parse(newRefbookVersion.Split(".")[1]);
                if (lastVersionMajor == newVersionMajor && newVersionMinor > lastVersionMinor)
                {
                    // The call runs on the shared connection before the staging tables are
                    // created. The cache entry keeps the version and fields read before this call
                    // until it expires.
                    using (var command = sqlConnection.CreateCommand())
                    {
                        command.CommandText = $"call nsi_service.prc_mis_refbook_minor_up('{refbookCode}', {newVersionMinor});";
                        command.CommandType = System.Data.CommandType.Text;
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        private CacheFields GetRefbookFields(NpgsqlConnection sqlConnection, string refbookCode)
        {
            // Both queries pick the latest version by major and then minor, descending. A null
            // foreign_table_name comes back as DBNull, whose ToString is an empty string, so plain
            // fields carry "" rather than null; the IsNullOrWhiteSpace checks treat both alike.
            var fields = RawSqlQuery(sqlConnection, @$"
select 
	refbook_version_field.name,
	refbook_version_field.data_type,
	refbook_version_field.foreign_table_name
from nsi_service.refbook_version_field
where refbook_version_field.refbook_version_id = (
		select refbook_version.refbook_version_id
		from nsi_service.refbook_version
			join nsi_service.refbook on refbook_version.refbook_id = refbook.refbook_id
		where refbook.code = '{refbookCode}'
		order by major desc, minor desc
		limit 1
	)", r => new RefbookVersionField()
            {
                Name = r.GetString(0),
                DataType = r.GetString(1),
                ForeignTableName = r.GetValue(2)?.ToString(),
            });
            // Yields "major.minor" of the latest version, or null when the refbook has none.
            var lastRefbookVersion = RawSqlQuery(sqlConnection, @$"
select major::text || '.' || minor::text
from nsi_service.refbook_version
	join nsi_service.refbook on refbook_version.refbook_id = refbook.refbook_id
where refbook.code = '{refbookCode}'
order by major desc, minor desc
limit 1
", r => r.GetString(0)).FirstOrDefault();
            var cacheFields = new CacheFields { LastDate = DateTime.Now, Fields = fields, LastVersion = lastRefbookVersion };
            // The entry is stored here as well, so the caller's own TryAdd finds the key present
            // and leaves this entry in place.
            cacheRefbookFields.TryAdd(refbookCode, cacheFields);
            return cacheFields;
        }

        /// <summary>
        /// Reads every row into a list and disposes the reader before returning. The shared
        /// connection needs this because it can hold one open reader at a time, and the next
        /// command could not run otherwise.
        /// </summary>
        private List<T> RawSqlQuery<T>(NpgsqlConnection sqlConnection, string query, Func<IDataReader, T> map)
        {
            using (var command = sqlConnection.CreateCommand())
            {
                command.CommandText = query;
                command.CommandType = System.Data.CommandType.Text;
                using (var result = command.ExecuteReader())
                {
                    var entities = new List<T>();
                    while (result.Read())
                    {
                        entities.Add(map(result));
                    }
                    return entities;
                }
            }
        }

        /// <summary>
        /// Logs the full statement text together with the error and rethrows, so the calling group
        /// fails.
        /// </summary>
        private int ExecuteSqlRaw(NpgsqlConnection connection, string commandText)
        {
            try
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = commandText;
                    command.CommandType = System.Data.CommandType.Text;
                    return command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError($"Ошибка выполнения скрипта: '{commandText}'. Error: '{ex.Message}'");
                throw;
            }
        }

        /// <summary>
        /// Keyed by refbook code and kept for the life of the instance; HandleItemsRefbook renames
        /// the Fields lists it holds in place.
        /// </summary>
        private ConcurrentDictionary<string, CacheFields> cacheRefbookFields = new ConcurrentDictionary<string, CacheFields>();
        private class CacheFields
        {
            /// <summary>
            /// Local time at which the entry was read, checked against the 30-second limit.
            /// </summary>
            public DateTime LastDate { get; set; }
            /// <summary>
            /// The "major.minor" text of the newest version at load time, or null.
            /// </summary>
            public string LastVersion { get; set; }
            public List<RefbookVersionField> Fields { get; set; }
        }

        /// <summary>
        /// Событие справочника, прочитанное из сообщения kafka.
        /// </summary>
        private class ConsumeResult
        {
            public string RefbookCode { get; set; }
            /// <summary>
            /// Lowercased at parse time.
            /// </summary>
            public string EventType { get; set; }
            public JsonNode JsonData { get; set; }
            /// <summary>
            /// Taken from modelVersion or varVersion; null when neither is present.
            /// </summary>
            public string RefbookVersion { get; set; }
        }

        private class RefbookVersionField
        {
            /// <summary>
            /// After HandleItemsRefbook runs, a foreign field's name ends in _guid instead of _id.
            /// </summary>
            public string Name { get; set; }
            public string DataType { get; set; }
            /// <summary>
            /// Empty or null for a plain column; otherwise the nsi table whose _guid column is
            /// matched and whose _id is stored.
            /// </summary>
            public string ForeignTableName { get; set; }
        }
    }
}
