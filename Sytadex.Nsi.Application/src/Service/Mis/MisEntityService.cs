/*
 * Reads and writes rows of one refbook's data table in the nsi schema, building the SQL text from
 * the fields of the refbook's latest version. The list and single-record readers build a select
 * with one left join per foreign-key field, add filter, sort and paging clauses, and turn the
 * reader rows into views keyed by transformed column names. Inserts and updates map each non-key
 * field to a property of the save model by reflection. Inserts, updates and deletes then start
 * background protocol runs tied to the refbook code and an action letter. The readers and the
 * insert and update paths all begin with GetLastRefbookVersion, so the refbook passed in must have
 * its Versions loaded.
 */
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Protocol.Values;
using Sytadex.Nsi.Application.Service.Protocol;
using Sytadex.Nsi.Application.Service.QueueTask;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.Refbook;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;

namespace Sytadex.Nsi.Application.Service.Mis;

/// <summary>
/// Request-time queries go through the injected NsiDbContext; background protocol work builds its
/// own scope and context instead.
/// </summary>
public class MisEntityService
{
    /// <summary>
    /// Used only to get the scope factory for background protocol runs.
    /// </summary>
    private readonly IServiceProvider _serviceProvider;

    /// <summary>
    /// Only AuditRefbookManualRecords is read here, to decide whether inserts are recorded as
    /// manual.
    /// </summary>
    private readonly NsiApplicationInitOptions _nsiSytadexOptions;

    private readonly NsiDbContext _context;

    private readonly BackgroundQueueTask _backgroundTaskQueue;

    private readonly ProtocolService _protocolService;

    /// <summary>
    /// Used by the background task, whose failures are only logged and never reach the caller.
    /// </summary>
    private readonly ILogger<MisEntityService> _logger;

    public MisEntityService(IServiceProvider serviceProvider, NsiApplicationInitOptions nsiSytadexOptions, NsiDbContext context, BackgroundQueueTask backgroundTaskQueue, ProtocolService protocolService, ILogger<MisEntityService> logger)
    {
        _serviceProvider = serviceProvider;
        _nsiSytadexOptions = nsiSytadexOptions;
        _context = context;
        _backgroundTaskQueue = backgroundTaskQueue;
        _protocolService = protocolService;
        _logger = logger;
    }

    /// <summary>
    /// Returns one page plus the total row count. Two statements run on the same command, the count
    /// first and the item query second, and both use the parameters that GetListWhereConditions
    /// attaches. The query must carry pageSize and pageNumber values that parse as int, or
    /// int.Parse throws.
    /// </summary>
    public async Task<PageList<RefbookVersionDataItemView>?> ListAsync(RefbookEntity misRefbook, IQueryCollection queryCollection, CancellationToken cancellationToken)
    {
        // When the refbook has no versions this is null and the Fields access below throws.
        var lastMisRefbookVersion = GetLastRefbookVersion(misRefbook);

        using var cmd = _context.Database.GetDbConnection().CreateCommand();

        // The command is built on the raw connection, so it has to be opened here; EF Core keeps
        // it open for the context's later use.
        _context.Database.OpenConnection();

        // Cancelling the token aborts whichever statement is running on the command; the token is
        // not passed to the execute calls themselves.
        cancellationToken.Register(() => cmd.Cancel());

        cmd.CommandType = CommandType.Text;

        // A plain field is selected as table.column. A foreign-key field also selects the guid
        // from its joined alias, renamed by turning a trailing _id into _guid. Example: in refbook
        // clinic, field region_id with ForeignTableName region and Id 7 yields "clinic.region_id,
        // region_7.region_guid as region_guid". A self-reference reads the refbook's own guid
        // column, so parent_id yields clinic_7.clinic_guid as parent_guid.
        var scriptItems = new StringBuilder(@$"
select 
    {string.Join(",", lastMisRefbookVersion.Fields
           .Select(x =>
           {
               if (string.IsNullOrWhiteSpace(x.ForeignTableName))
               {
                   return $"{misRefbook.Code}.{x.Name}";
               }
               else if (x.ForeignTableName == misRefbook.Code)
               {
                   if ($"{misRefbook.Code}.{x.Name}".EndsWith("parent_id"))
                   {
                       return string.Join(", ",
                       [
                       $"{misRefbook.Code}.{x.Name}",
                       $"{x.ForeignTableName}_{x.Id}.{misRefbook.Code}_guid as {Regex.Replace(x.Name, "_id$", "_guid")}",
                       ]);
                   }
                   else
                   {
                       return string.Join(", ",
                       [
                       $"{misRefbook.Code}.{x.Name}",
                       $"{x.ForeignTableName}_{x.Id}.{misRefbook.Code}_guid as {Regex.Replace(x.Name, "_id$", "_guid")}",
                       ]);
                   }
               }
               else
               {
                   return string.Join(", ",
                   [
                   $"{misRefbook.Code}.{x.Name}",
                   $"{x.ForeignTableName}_{x.Id}.{x.ForeignTableName}_guid as {Regex.Replace(x.Name, "_id$", "_guid")}",
                   ]);
               }
           }))} 
from nsi.{misRefbook.Code}");

        // The alias joins table name and field Id, so two fields pointing at the same table get
        // separate joins. A left join keeps rows whose key is null or has no match.
        foreach (var field in lastMisRefbookVersion.Fields.Where(x => !string.IsNullOrWhiteSpace(x.ForeignTableName)))
        {
            scriptItems.AppendLine($@"
    left join nsi.{field.ForeignTableName} as {field.ForeignTableName}_{field.Id} on {misRefbook.Code}.{field.Name} = {field.ForeignTableName}_{field.Id}.{field.ForeignTableName}_id");
        }

        // The count has no joins. The where conditions only name columns of the main table,
        // qualified by the refbook code, which is also the unaliased table name, so they fit both
        // statements.
        var scriptCount = new StringBuilder("select count(*) from nsi." + misRefbook.Code);

        var whereConditions = GetListWhereConditions(queryCollection, lastMisRefbookVersion, cmd);

        if (whereConditions.Count > 0)
        {
            // The same conditions go to both statements so the total matches the filtered rows.
            scriptItems.AppendLine($" where {string.Join(" and ", whereConditions.Select(x => x ?? ""))}");
            scriptCount.AppendLine($" where {string.Join(" and ", whereConditions.Select(x => x ?? ""))}");
        }

        // The count runs before paging is appended, so the total covers every page.
        cmd.CommandText = scriptCount.ToString();

        var countResult = await cmd.ExecuteScalarAsync();

        // PostgreSQL returns count(*) as bigint; it goes through text to fit the int total.
        var totalCount = int.Parse(countResult.ToString());

        var pageSize = int.Parse(queryCollection["pageSize"].ToString());

        var pageNumber = int.Parse(queryCollection["pageNumber"].ToString());

        // Order and limit are appended after the where clause, the order SQL requires.
        AddSortAndPagging(misRefbook, scriptItems, queryCollection, pageSize, pageNumber);

        cmd.CommandText = scriptItems.ToString();

        // The same command runs again, so the @term and @code parameters added above still apply.
        using var reader = cmd.ExecuteReader();

        var entities = GetEntities(misRefbook, reader);

        var result = new PageList<RefbookVersionDataItemView>
        {
            Items = entities,
            Page = new PageListDetail
            {
                TotalCount = totalCount,
                PageNumber = pageNumber,
                PageSize = pageSize,
            }
        };

        return result;
    }

    /// <summary>
    /// Lighter lookup list: no joins and no count, only the key columns plus name and code where
    /// present, returned without page details.
    /// </summary>
    public async Task<BaseList<RefbookVersionDataItemView>?> ListShortAsync(RefbookEntity misRefbook, IQueryCollection queryCollection, CancellationToken cancellationToken)
    {
        var lastMisRefbookVersion = GetLastRefbookVersion(misRefbook);

        using var cmd = _context.Database.GetDbConnection().CreateCommand();

        _context.Database.OpenConnection();

        cancellationToken.Register(() => cmd.Cancel());

        cmd.CommandType = CommandType.Text;

        var scriptItems = new StringBuilder();

        // The short list returns the id, the guid and whichever of name and code the version has,
        // if any.
        if (new[] { "code", "name" }.All(x => lastMisRefbookVersion.Fields.Any(t => t.Name == x)))
        {
            scriptItems.AppendLine($"select {misRefbook.Code}_id, {misRefbook.Code}_guid, name, code from nsi.{misRefbook.Code}");
        }
        else if (new[] { "code" }.All(x => lastMisRefbookVersion.Fields.Any(t => t.Name == x)))
        {
            scriptItems.AppendLine($"select {misRefbook.Code}_id, {misRefbook.Code}_guid, code from nsi.{misRefbook.Code}");
        }
        else if (new[] { "name" }.All(x => lastMisRefbookVersion.Fields.Any(t => t.Name == x)))
        {
            scriptItems.AppendLine($"select {misRefbook.Code}_id, {misRefbook.Code}_guid, name from nsi.{misRefbook.Code}");
        }
        else
        {
            scriptItems.AppendLine($"select {misRefbook.Code}_id, {misRefbook.Code}_guid from nsi.{misRefbook.Code}");
        }

        // The conditions qualify columns by the refbook code, which matches the unaliased table in
        // the from clause.
        var whereConditions = GetListWhereConditions(queryCollection, lastMisRefbookVersion, cmd);

        if (whereConditions.Count > 0)
        {
            scriptItems.AppendLine($" where {string.Join(" and ", whereConditions.Select(x => x ?? ""))}");
        }

        // Paging still requires both values, and both must parse as int.
        var pageSize = int.Parse(queryCollection["pageSize"].ToString());

        var pageNumber = int.Parse(queryCollection["pageNumber"].ToString());

        AddSortAndPagging(misRefbook, scriptItems, queryCollection, pageSize, pageNumber);

        cmd.CommandText = scriptItems.ToString();

        using var reader = cmd.ExecuteReader();

        var entities = GetEntities(misRefbook, reader);

        var result = new BaseList<RefbookVersionDataItemView>
        {
            Items = entities,
        };

        return result;
    }

    /// <summary>
    /// Uses the same select list and joins as ListAsync, filtered on the primary key, and returns
    /// null when no row matches.
    /// </summary>
    public async Task<RefbookVersionDataItemView?> GetByIdAsync(RefbookEntity misRefbook, int id, CancellationToken cancellationToken)
    {
        var lastMisRefbookVersion = GetLastRefbookVersion(misRefbook);

        using var cmd = _context.Database.GetDbConnection().CreateCommand();

        _context.Database.OpenConnection();

        cancellationToken.Register(() => cmd.Cancel());

        cmd.CommandType = CommandType.Text;

        var scriptItems = new StringBuilder(@$"
select  
    {string.Join(",", lastMisRefbookVersion.Fields
           .Select(x =>
           {
               if (string.IsNullOrWhiteSpace(x.ForeignTableName))
               {
                   return $"{misRefbook.Code}.{x.Name}";
               }
               else if (x.ForeignTableName == misRefbook.Code)
               {
                   if ($"{misRefbook.Code}.{x.Name}".EndsWith("parent_id"))
                   {
                       return string.Join(", ",
                       [
                       $"{misRefbook.Code}.{x.Name}",
                       $"{x.ForeignTableName}_{x.Id}.{misRefbook.Code}_guid as {Regex.Replace(x.Name, "_id$", "_guid")}",
                       ]);
                   }
                   else
                   {
                       return string.Join(", ",
                       [
                       $"{misRefbook.Code}.{x.Name}",
                       $"{x.ForeignTableName}_{x.Id}.{misRefbook.Code}_guid as {Regex.Replace(x.Name, "_id$", "_guid")}",
                       ]);
                   }
               }
               else
               {
                   return string.Join(", ",
                   [
                   $"{misRefbook.Code}.{x.Name}",
                   $"{x.ForeignTableName}_{x.Id}.{x.ForeignTableName}_guid as {Regex.Replace(x.Name, "_id$", "_guid")}",
                   ]);
               }
           }))}
from nsi.{misRefbook.Code}");

        foreach (var field in lastMisRefbookVersion.Fields.Where(x => !string.IsNullOrWhiteSpace(x.ForeignTableName)))
        {
            scriptItems.AppendLine($@"
    left join nsi.{field.ForeignTableName} as {field.ForeignTableName}_{field.Id} on {misRefbook.Code}.{field.Name} = {field.ForeignTableName}_{field.Id}.{field.ForeignTableName}_id");
        }

        // id is an int, so only digits and possibly a minus sign enter the SQL text.
        scriptItems.AppendLine($@"
 where {misRefbook.Code}.{misRefbook.Code}_id = {id}");

        cmd.CommandText = scriptItems.ToString();

        using var reader = cmd.ExecuteReader();

        // GetEntities yields an empty list when no row matches, so FirstOrDefault gives null.
        var result = GetEntities(misRefbook, reader).FirstOrDefault();

        return result;
    }

    public async Task<SaveResponse> PostAsync(RefbookEntity misRefbook, object saveModel, CancellationToken cancellationToken)
    {
        var refbookVersion = GetLastRefbookVersion(misRefbook);

        var refbookFields = refbookVersion
            .Fields
            .Where(x => !(new[] { $"{misRefbook.Code}_id", $"{misRefbook.Code}_guid" }.Contains(x.Name)))
            .ToList();

        var script = $@"
insert into nsi.{misRefbook.Code}({string.Join(", ", refbookFields.Select(x => x.Name))}) 
values ({string.Join(", ", refbookFields.Select((x, i) => $"@p{i}"))})
returning {misRefbook.Code}_id";

        // Values are read from model properties whose names come from Transform(field name,
        // refbook code), in the same order as the parameters. When the model has no such property,
        // GetProperty returns null and the GetValue call throws. The returning clause yields a
        // one-element list holding the new id.
        var resultId = await _context.Database.SqlQueryRaw<int>(script, refbookFields.Select(x =>
        {
            return saveModel.GetType().GetProperty(StringFieldNameExtensions.Transform(x.Name, misRefbook.Code)).GetValue(saveModel, null);
        }).ToArray()).ToListAsync(cancellationToken);

        // The record is marked as manual so IsManual can report it later. Any failure here is
        // ignored, and the inserted row stays in place.
        if (_nsiSytadexOptions.AuditRefbookManualRecords)
        {
            try
            {
                await _context.Database.ExecuteSqlRawAsync($@"
insert into nsi_service.refbook_manual_record (refbook_id, record_id)
values ({misRefbook.Id}, {resultId.FirstOrDefault()})", cancellationToken);
            }
            catch { }
        }

        // "I" is matched against the Action column of the audit log when protocols look for the
        // change.
        await ExecuteRelatedProtocolsAsync(misRefbook.Code, resultId.FirstOrDefault(), "I");

        var response = new SaveResponse
        {
            Id = resultId.FirstOrDefault()
        };

        return response;
    }

    /// <summary>
    /// Uses the same field set and property mapping as PostAsync, so every non-key column is
    /// overwritten, and a null property value writes null. The id is returned whether or not a row
    /// matched.
    /// </summary>
    public async Task<SaveResponse> PutAsync(RefbookEntity misRefbook, int id, object saveModel, CancellationToken cancellationToken)
    {
        var refbookVersion = GetLastRefbookVersion(misRefbook);

        var refbookFields = refbookVersion
            .Fields
            .Where(x => !(new[] { $"{misRefbook.Code}_id", $"{misRefbook.Code}_guid" }.Contains(x.Name)))
            .ToList();

        var script = $@"
update nsi.{misRefbook.Code} 
set {string.Join(", ", refbookFields.Select((x, i) => $"{x.Name} = @p{i}"))}
where {misRefbook.Code}_id = {id}
";

        await _context.Database.ExecuteSqlRawAsync(script, refbookFields.Select(x =>
        {
            return saveModel.GetType().GetProperty(StringFieldNameExtensions.Transform(x.Name, misRefbook.Code)).GetValue(saveModel, null);
        }).ToArray(), cancellationToken);

        // "U" selects the update entries of the audit log for this record.
        await ExecuteRelatedProtocolsAsync(misRefbook.Code, id, "U");

        var response = new SaveResponse
        {
            Id = id
        };

        return response;
    }

    /// <summary>
    /// No check is made on how many rows were deleted before protocols are started with action "D".
    /// </summary>
    public async Task DeleteByIdAsync(RefbookEntity misRefbook, int id, CancellationToken cancellationToken)
    {
        await _context.Database.ExecuteSqlRawAsync($@"delete from nsi.{misRefbook.Code} where {misRefbook.Code}_id = {id}", cancellationToken);

        await ExecuteRelatedProtocolsAsync(misRefbook.Code, id, "D");
    }

    /// <summary>
    /// True when PostAsync has written an audit row for this refbook code and record id.
    /// </summary>
    public async Task<bool> IsManual(string misRefbookCode, int recordId, CancellationToken cancellationToken)
    {
        return await _context.RefbookManualRecords.AnyAsync(x => x.Refbook.Code == misRefbookCode && x.RecordId == recordId, cancellationToken);
    }

    /// <summary>
    /// Produces the next numeric code for a refbook. The default mask accepts strings made only of
    /// digits and minus signs.
    /// </summary>
    public string GenerateCode(string misRefbookCode)
    {
        var maxCodeMask = "^[\\-0-9]+$";

        // A refbook setting can supply its own mask, stored as JSON in Data.
        var refbookSetting = _context.RefbookSettings.FirstOrDefault(x => x.Refbook.Code == misRefbookCode);

        if (refbookSetting is not null)
        {
            // A Data value of JSON null deserialises to null, and the property access below then
            // throws.
            var refbookMisSetting = System.Text.Json.JsonSerializer.Deserialize<RefbookSettingDataMis>(refbookSetting.Data);

            if (!string.IsNullOrWhiteSpace(refbookMisSetting.MaskAutoGeneratedCode))
            {
                // Single quotes are doubled because the mask is placed inside a quoted SQL
                // literal.
                maxCodeMask = refbookMisSetting.MaskAutoGeneratedCode.Replace("'", "''");
            }
        }

        // The ~ operator is PostgreSQL's regex match, and only matching codes are cast to bigint.
        // Over an empty table the aggregates are null, which the row mapper turns into 10000.
        var (minCode, maxCode) = _context.RawSqlQuery($@"
select 
	min(case
		when code ~ '{maxCodeMask}' 
			then code::bigint
			else 10000		
	end) as min_code,
    max(case
		when code ~ '{maxCodeMask}' 
			then code::bigint
			else 10000		
	end) as max_code
from nsi.{misRefbookCode}", x => (min_code: x["min_code"] as long? ?? 10000, max_code: x["max_code"] as long? ?? 10000)).FirstOrDefault();

        // Codes that don't match the mask count as 10000. If the smallest code is negative,
        // numbering continues downward (min -3 gives -4). Otherwise it continues upward (max 42
        // gives 43). If no code matches, or the table is empty, the result is 10001.
        var result = minCode < 0 ? minCode - 1 : maxCode + 1;

        return result.ToString();
    }

    /// <summary>
    /// Finds the protocols subscribed to changes in this refbook, takes the newest audit entry for
    /// the record and action, and passes it to each of those protocols.
    /// </summary>
    public async Task ExecuteRelatedProtocolsAsync(
        string misRefbookCode,
        int id,
        string action,
        CancellationToken cancellationToken = default)
    {
        // The task is not awaited, so the caller returns before any protocol runs. For that reason
        // it opens its own scope (from the root factory, the request's scope may be gone by then)
        // and context instead of using _context. Failures are only logged.
        var scopeFactory = _serviceProvider.GetRequiredService<IServiceScopeFactory>();
        Task.Run(async () =>
        {
            try
            {
                using var scope = scopeFactory.CreateScope();

                var context = scope.ServiceProvider.GetService<NsiDbContext>();

                // Uses the same ordering as GetLastRefbookVersion. With no version this is null,
                // the next query throws, and the catch below logs it.
                var lastRefbookVersion = await context.RefbookVersions
                            .Where(x => x.Refbook.Code == misRefbookCode)
                            .OrderByDescending(x => x.Major * 100000 + x.Minor)
                            .FirstOrDefaultAsync();

                // Protocols receive only each field's name and data type.
                var refbookFields = (await context.RefbookVersionFields
                    .Where(x => x.RefbookVersionId == lastRefbookVersion.Id)
                    .ToListAsync())
                    .Select(x => new ProtocolValueContextBase.RefbookVersionField()
                    {
                        Name = x.Name,
                        DataType = x.DataType,
                    });

                // The jsonb @> test requires the RunEvents array to contain an element matching
                // each of the three objects: the event type, this refbook code and Disabled false.
                var protocolIds = context.Protocols
                    .FromSqlRaw($@"
select *
from nsi_service.protocol
where data->'RunEvents'@>'[{{{{""!t"":""MisRefbookEntityChangeProtocolRunEvent""}}}}, {{{{""MisRefbookCode"":""{misRefbookCode}""}}}}, {{{{""Disabled"": false}}}}]'")
                    .Select(x => x.Id)
                    .ToList();

                // With no subscribed protocol, the audit log is never read.
                if (protocolIds.Count > 0)
                {
                    // Takes the newest audit entry for this table, key and action. If none exists,
                    // nothing runs.
                    var auditLog = await context.AuditLogs
                        .Where(x => x.TableName == misRefbookCode && x.TablePk == id && x.Action == action)
                        .OrderByDescending(x => x.ChangeDate)
                        .FirstOrDefaultAsync();

                    if (auditLog is null)
                    {
                        return;
                    }

                    // A delete carries the row as it was before the change; inserts and updates
                    // carry the new state.
                    var data = new List<JsonChangeRecordsProtocolValueContext.Record>
                            {
                                new JsonChangeRecordsProtocolValueContext.Record
                                {
                                    Action = action,
                                    Data = System.Text.Json.Nodes.JsonNode.Parse(action == "D" ? auditLog.OriginalData : auditLog.NewData),
                                }
                            };
                    foreach (var protocolId in protocolIds)
                    {
                        // Each protocol gets its own child scope, so a ProtocolService and its
                        // dependencies are not shared between runs.
                        using var protocolScope = scope.ServiceProvider.CreateScope();

                        var protocolService = protocolScope.ServiceProvider.GetService<ProtocolService>();

                        // The value is keyed by refbook code plus _changes, for example
                        // clinic_changes.
                        var values = new Dictionary<string, ProtocolValueContextBase>
                                {
                                    { $"{misRefbookCode}_changes", new JsonChangeRecordsProtocolValueContext(data, refbookFields) }
                                };

                        var fileValues = new Dictionary<string, byte[]>
                                {
                                };

                        // An exception from one protocol leaves the loop, so the protocols after
                        // it do not run for this change.
                        await protocolService.ExecuteAsync(protocolId, values, fileValues, cancellationToken);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error in background task");
            }
        });
    }

    /// <summary>
    /// Works on the Versions already loaded. The score is Major*100000+Minor, so version 2.3 scores
    /// 200003 and ranks above 1.50 at 100050. An empty collection gives null.
    /// </summary>
    private RefbookVersionEntity GetLastRefbookVersion(RefbookEntity misRefbook)
    {
        return misRefbook.Versions.OrderByDescending(x => x.Major * 100000 + x.Minor).FirstOrDefault();
    }

    /// <summary>
    /// Column names are transformed once. Each row then becomes a view whose Extensions dictionary
    /// is keyed by those names, so two columns that transform to the same name make Add throw.
    /// </summary>
    private static List<RefbookVersionDataItemView> GetEntities(RefbookEntity misRefbook, IDataReader reader)
    {
        var misFields = new List<string>();

        for (var i = 0; i < reader.FieldCount; i++)
        {
            var fieldName = StringFieldNameExtensions.Transform(reader.GetName(i), misRefbook.Code);

            misFields.Add(fieldName);
        }

        var result = new List<RefbookVersionDataItemView>();

        while (reader.Read())
        {
            var item = new RefbookVersionDataItemView();

            for (var n = 0; n < reader.FieldCount; n++)
            {
                var misFieldName = misFields[n];

                // Columns named begin or end are read as date-times and cut to DateOnly; a
                // database null stays null.
                if (misFieldName == "begin" || misFieldName == "end")
                {
                    DateOnly? dateOnly = reader.IsDBNull(n) ? null : DateOnly.FromDateTime(reader.GetDateTime(n));

                    item.Extensions.Add(misFieldName, dateOnly);

                    continue;
                }

                var fieldValue = reader.GetValue(n);

                // DBNull becomes a plain null so the view carries no database-specific marker.
                item.Extensions.Add(misFieldName, fieldValue is DBNull ? null : fieldValue);
            }

            result.Add(item);
        }

        return result;
    }

    /// <summary>
    /// Each sort value has the form "field [asc|desc]". Several values are joined in the order
    /// given; without a sort value the rows are ordered by primary key.
    /// </summary>
    private void AddSortAndPagging(RefbookEntity misRefbook, StringBuilder scriptItems, IQueryCollection queryCollection, int pageSize, int pageNumber)
    {
        if (queryCollection.TryGetValue("sort", out var sort) && !string.IsNullOrWhiteSpace(sort))
        {
            var sortField = sort.ToArray().Select(x =>
            {
                var fieldName = x.Split(" ")[0];

                var order = x.Split(" ").Length > 1 ? x.Split(" ")[1] : "";

                // A name that is not a plain identifier becomes id, which maps to the primary key
                // below. For example "name;x" sorts by clinic_id.
                if (!Regex.IsMatch(fieldName, "^[A-Za-z_][A-Za-z0-9_]*$"))
                {
                    fieldName = "id";
                }

                // Any other order word is dropped, so the sort falls back to ascending.
                if (!new[] { "", "asc", "desc" }.Contains(order.ToLower()))
                {
                    order = "";
                }

                // For example "id desc" on clinic becomes "clinic_id desc"; begin and end map to
                // the dt_beg and dt_end columns.
                if (fieldName == "id" || fieldName == "guid")
                {
                    return $"{misRefbook.Code}_{fieldName} {order}";
                }
                else if (fieldName == "begin")
                {
                    return $"dt_beg {order}";
                }
                else if (fieldName == "end")
                {
                    return $"dt_end {order}";
                }

                return $"{fieldName} {order}";
            });

            scriptItems.AppendLine($" order by {string.Join(", ", sortField)}");
        }
        else
        {
            scriptItems.AppendLine($" order by {misRefbook.Code}_id");
        }

        // pageNumber is 1-based: pageSize 20 and pageNumber 3 give limit 20 offset 40.
        scriptItems.AppendLine($" limit {pageSize} offset {pageSize * (pageNumber - 1)}");
    }

    /// <summary>
    /// Adds parameters to cmd while building the conditions, so the SQL built from these conditions
    /// must run on that same command.
    /// </summary>
    private List<string> GetListWhereConditions(IQueryCollection queryCollection, RefbookVersionEntity lastMisRefbookVersion, IDbCommand cmd)
    {
        var whereConditions = new List<string>();

        if (queryCollection.TryGetValue("term", out var termField))
        {
            // Code and name are joined with a space, so one term can match across both fields.
            if (new[] { "name", "code" }.All(x => lastMisRefbookVersion.Fields.Any(t => t.Name == x)))
            {
                whereConditions.Add($"({lastMisRefbookVersion.Refbook.Code}.code || ' ' || {lastMisRefbookVersion.Refbook.Code}.name) ilike @term");
            }
            else if (new[] { "name" }.All(x => lastMisRefbookVersion.Fields.Any(t => t.Name == x)))
            {
                whereConditions.Add($"{lastMisRefbookVersion.Refbook.Code}.name ilike @term");
            }
            else if (new[] { "code" }.All(x => lastMisRefbookVersion.Fields.Any(t => t.Name == x)))
            {
                whereConditions.Add($"{lastMisRefbookVersion.Refbook.Code}.code ilike @term");
            }

            // The parameter is added whichever branch ran above.
            var termParam = cmd.CreateParameter();
            termParam.ParameterName = "@term";
            termParam.DbType = DbType.String;
            termParam.Direction = ParameterDirection.Input;
            // Wrapped in % for a substring match, for example "card" becomes "%card%". The ilike
            // operator ignores case, and % or _ inside the term act as wildcards.
            termParam.Value = $"%{termField}%";

            cmd.Parameters.Add(termParam);
        }

        // Each code value gets its own parameter: code=5&code=7 becomes "code in (@code0,
        // @code1)".
        if (queryCollection.TryGetValue("code", out var codeField))
        {
            // When the version has no code field this is null, and reading DataType throws.
            var codeRefbook = lastMisRefbookVersion.Fields.FirstOrDefault(x => x.Name.ToLower() == "code");

            // Text columns bind the values as strings. Any other type parses them as int, so a
            // non-numeric value throws FormatException.
            var typeMapping = new[]
            {
                "text",
                "character varying",
            }.Contains(codeRefbook.DataType);

            var list = "";

            for (int i = 0; i < codeField.Count; i++)
            {
                if (i > 0)
                {
                    list += ", ";
                }
                list += typeMapping ? $"@code{i}" : $"@code{i}";

                var codeParam = cmd.CreateParameter();
                codeParam.ParameterName = $"@code{i}";
                codeParam.DbType = typeMapping ? DbType.String : DbType.Int32;
                codeParam.Direction = ParameterDirection.Input;
                codeParam.Value = typeMapping ? codeField[i] ?? "" : int.Parse(codeField[i]);

                cmd.Parameters.Add(codeParam);
            }

            whereConditions.Add($"{lastMisRefbookVersion.Refbook.Code}.code in ({list})");
        }

        return whereConditions;
    }
}
