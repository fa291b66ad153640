/*
 * Copies one reference book from an external SQL Server source into a new versioned table in the
 * application's own database, either directly or through a queued task.
 * DownloadRefbookVersionAsync picks the data source by the code's suffix and reads the key column
 * and field list from the source's metadata tables. It compares that list with the latest stored
 * version to pick the version number, creates a table for the new version and copies the source
 * rows into it in batched INSERT statements. GetField maps source type codes to type names and
 * GetRecordValue turns each value into a literal of the same type name, so the two switches must
 * cover the same names. Everything up to removing old versions runs in one transaction on the
 * context, and related protocols are queued only after it commits.
 */
using AutoMapper;
using Sytadex.Nsi.Application.Protocol.RunEvent;
using Sytadex.Mis.Core.Common.Exceptions;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Protocol.Values;
using Sytadex.Nsi.Application.Service.QueueTask;
using Sytadex.Nsi.Application.Service.Refbook;
using Sytadex.Nsi.Application.Service.Protocol;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto.SyreRex;
using Sytadex.Nsi.Dto.Refbook;
using Sytadex.Nsi.DAL;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Sytadex.Nsi.Application.Service.SyreRex;

public class SyreRexRefbookVersionService : ListService
{
    private readonly NsiDbContext _context;
    private readonly ProtocolService _protocolService;

    /// <summary>
    /// Supplies the list of SyreRex data sources, each matched by Suffix and read through its
    /// ConnectionString.
    /// </summary>
    private readonly Extensions.NsiApplicationInitOptions _nsiSyreRexOptions;
    private readonly QueueTaskService _queueTaskService;

    public SyreRexRefbookVersionService(
        IMapper mapper,
        NsiDbContext context,
        ProtocolService protocolService,
        Extensions.NsiApplicationInitOptions nsiSyreRexOptions,
        QueueTaskService queueTaskService
        )
        : base(mapper)
    {
        _context = context;
        _protocolService = protocolService;
        _nsiSyreRexOptions = nsiSyreRexOptions;
        _queueTaskService = queueTaskService;
    }

    /// <summary>
    /// Stores a queue task whose context carries only the refbook code, then hands it to the queue
    /// task service and returns the Guid that RunAsync produces.
    /// </summary>
    public async Task<Guid> QueueDownloadRefbookVersionAsync(string refbookCode, QueueSyreRexVersionDownloadRequest queueSyreRexVersionDownloadRequest, CancellationToken cancellationToken = default)
    {
        var ctx = new QueueTaskSyreRexRefbookVersionDownloadContext(refbookCode);

        var queueTask = QueueTaskEntity.New(Domain.Entities.QueueTaskTypeEnum.SyreRexRefbookVersionDownload, $"Загрузка справочника ТМ '{refbookCode}'", ctx);

        await _context.QueueTasks.AddAsync(queueTask, cancellationToken);
        // The task is saved before RunAsync, so the row is already in the database when the queue
        // service receives it.
        await _context.SaveChangesAsync(cancellationToken);

        return await _queueTaskService.RunAsync(queueTask, cancellationToken);
    }


    public async Task DownloadRefbookVersionAsync(string refbookCode, CancellationToken cancellationToken = default)
    {
        // This one transaction covers the version row, the CREATE TABLE, every insert batch and
        // the removal of old versions, so a failure at any step leaves none of them behind.
        using var transaction = _context.Database.BeginTransaction();

        try
        {
            var refbook = await _context.Refbooks
                .FirstOrDefaultAsync(x => x.Code == refbookCode, cancellationToken: cancellationToken);

            // Versions are ranked by Major * 100000 + Minor; for example, 2.5 gives 200005 and
            // ranks above 1.12 (100012). The last one is loaded with its fields for comparison
            // below.
            var lastSyreRexRefbook = await _context.RefbookVersions
                .Where(x => x.Refbook.Id == refbook.Id)
                .Include(x => x.Fields)
                .OrderBy(x => x.Major * 100000 + x.Minor)
                .LastOrDefaultAsync(cancellationToken: cancellationToken);

            var syreRexDs = _nsiSyreRexOptions.NsiSyreRex.DataSources.FirstOrDefault(x => refbookCode.EndsWith($"_{x.Suffix}"));
            if(syreRexDs == null)
                throw new DomainException($"Источник данных для справочника '{refbookCode}' не найден", 400);
            
            var tableName = refbook.Code.Replace($"_{syreRexDs.Suffix}", string.Empty);

            var refbookVersion = new RefbookVersionEntity()
            {
                Refbook = refbook,
                CreateDate = DateTime.Now,
                PublishDate = DateTime.Now,
                Fields = new(),
            };

            using (var connection = new SqlConnection(syreRexDs.ConnectionString))
            {
                await connection.OpenAsync(cancellationToken);

                {
                    // Asks the source metadata for the key column name of the head table, taking
                    // the first match only.
                    var sqlGetPkName = @"
select
    top 1
    PK_Name
from x_DocTypeDef 
where HeadTable = @tableName";

                    using var getRecordsCommand = new SqlCommand(sqlGetPkName, connection);
                    getRecordsCommand.Parameters.AddWithValue("@tableName", tableName);

                    var pkFieldName = await getRecordsCommand.ExecuteScalarAsync(cancellationToken) as string;

                    var sqlGetFields = @"
select
	ded.Name,
	ded.Caption,
	ded.Description,
	ded.ValueType,
	ded.ValueSize,
	ded.ValueScale
from x_DocElemDef ded
	join x_DocTypeDef dtd on ded.DocTypeDefID = dtd.DocTypeDefID
where dtd.HeadTable = @tableName and ded.ElemType not in (3, 4)";

                    using var fieldsCommand = new SqlCommand(sqlGetFields, connection);
                    fieldsCommand.Parameters.AddWithValue("@tableName", tableName);

                    using var fieldsReader = await fieldsCommand.ExecuteReaderAsync(cancellationToken);

                    // The key column always comes first and is typed integer, so the SELECT and
                    // INSERT column lists built from Fields start with it.
                    refbookVersion.Fields.Add(new RefbookVersionFieldEntity()
                    {
                        Name = pkFieldName.ToLower(),
                        Description = "Идентификатор",
                        Note = "Идентификатор",
                        DataType = "integer",
                    });

                    // Each metadata row becomes a field in reader order; that order is kept in
                    // Fields and later decides the column positions used by GetRecordValue.
                    while (await fieldsReader.ReadAsync(cancellationToken))
                    {
                        refbookVersion.Fields.Add(GetField(fieldsReader.GetString(0), fieldsReader.GetString(1), fieldsReader.GetString(2), fieldsReader.GetInt32(3), fieldsReader.GetInt32(4), fieldsReader.GetInt32(5)));
                    }

                    await fieldsReader.CloseAsync();

                    // Numbering rules: no earlier version gives 1.0; a changed field set after 3.4
                    // gives 4.0; an unchanged one gives 3.5.
                    if (lastSyreRexRefbook == null)
                    {
                        refbookVersion.Major = 1;
                        refbookVersion.Minor = 0;
                    }
                    else
                    {
                        if (!IsSameVersionFields(lastSyreRexRefbook.Fields, refbookVersion.Fields))
                        {
                            refbookVersion.Major = lastSyreRexRefbook.Major + 1;
                            refbookVersion.Minor = 0;
                        }
                        else
                        {
                            refbookVersion.Major = lastSyreRexRefbook.Major;
                            refbookVersion.Minor = lastSyreRexRefbook.Minor + 1;
                        }
                    }

                    // Saving here assigns refbookVersion.Id, which RemoveOldVersions needs later,
                    // and the table name uses the Major.Minor chosen above.
                    await _context.RefbookVersions.AddAsync(refbookVersion, cancellationToken);
                    await _context.SaveChangesAsync(cancellationToken);

                    await CreateTableAsync(refbook, refbookVersion, cancellationToken);

                    // The column list comes from Fields in the same order as the INSERT list, so
                    // reader index i and field i refer to the same column.
                    var sqlGetRecords = $@"
select
    {string.Join(", ", refbookVersion.Fields.Select(x => x.Name.HandleSqlKeywords()).ToList())}
from {new SqlCommandBuilder().QuoteIdentifier(tableName)}";

                    using var recordsCommand = new SqlCommand(sqlGetRecords, connection);

                    using var recordsReader = await recordsCommand.ExecuteReaderAsync(cancellationToken);

                    // Rows are collected into multi-row INSERT statements of at most 1000 rows
                    // each.
                    var sqlInsertBuilder = new StringBuilder();
                    sqlInsertBuilder.Append($@"
insert into nsi.""{refbook.Code}__{refbookVersion.Major}.{refbookVersion.Minor}""
    ({string.Join(", ", refbookVersion.Fields.Select(x => x.Name.HandleSqlKeywords()).ToList())})
values");

                    var count = 0;
                    while (await recordsReader.ReadAsync(cancellationToken))
                    {
                        // The first row of a batch has no leading comma and every later row gets
                        // ", ". Because count is reset to 0 at 1000, the count + 1 <= 1000 test is
                        // true whenever count > 0.
                        sqlInsertBuilder.AppendLine($"{(count > 0 && count + 1 <= 1000 ? ", " : string.Empty)}({string.Join(", ", refbookVersion.Fields.Select((x, i) => GetRecordValue(x, recordsReader, i)).ToList())})");
                        count++;

                        if (count == 1000)
                        {
                            await _context.Database.ExecuteSqlRawAsync(sqlInsertBuilder.ToString(), cancellationToken);
                            sqlInsertBuilder = new StringBuilder();
                            sqlInsertBuilder.Append($@"
insert into nsi.""{refbook.Code}__{refbookVersion.Major}.{refbookVersion.Minor}""
    ({string.Join(", ", refbookVersion.Fields.Select(x => x.Name.HandleSqlKeywords()).ToList())})
values");
                            count = 0;
                        }
                    }

                    await recordsReader.CloseAsync();

                    // This flushes a partly filled batch; an empty source or an exact multiple of
                    // 1000 rows leaves count at 0, so no statement is sent.
                    if (count > 0)
                        await _context.Database.ExecuteSqlRawAsync(sqlInsertBuilder.ToString(), cancellationToken);


                    // удаляем устаревшие версии
                    await RefbookVersionService.RemoveOldVersions(_context, refbook, refbookVersion.Id, cancellationToken);

                    // Commit comes before queuing protocols, so any protocol run sees the new
                    // version and its data.
                    transaction.Commit();

                    await QueueExecuteRelatedProtocolsAsync(refbookVersion);
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure undoes all the work in the transaction and the exception is thrown again
            // to the caller.
            transaction.Rollback();
            throw ex;
        }
    }

    /// <summary>
    /// Builds an SQL literal for column i of the current row from the field's type name, writing DB
    /// NULL as null.
    /// </summary>
    private string GetRecordValue(RefbookVersionFieldEntity field, SqlDataReader recordsReader, int i)
    {
        if (recordsReader.IsDBNull(i))
            return "null";

        switch (field.DataType)
        {
            case "date":
            case "timestamptz":
                // Only the date part is kept, for timestamptz fields as well; the time of day is
                // dropped.
                return "to_date('" + recordsReader.GetDateTime(i).ToString("yyyy-MM-dd") + "', 'YYYY-MM-DD')";
            case "text":
                // Single quotes are doubled to keep the value one SQL string literal. Braces are
                // doubled because the statement runs through ExecuteSqlRawAsync, which reads
                // braces as placeholders.
                return "'" + recordsReader.GetString(i).Replace("'", "''").Replace("{", "{{").Replace("}", "}}") + "'";
            case "integer":
                return $"{recordsReader.GetInt32(i)}";
            case "decimal":
                // Commas are replaced with dots for cultures whose decimal separator is a comma,
                // so 12,5 is written as 12.5.
                return $"{(recordsReader.GetDecimal(i)).ToString().Replace(",", ".")}";
            case "bigint":
                return $"{recordsReader.GetInt64(i)}";
            case "boolean":
                return $"{(recordsReader.GetBoolean(i) ? "true" : "false")}";
            case "tinyint":
                return $"{recordsReader.GetByte(i)}";
            case "smallint":
                return $"{recordsReader.GetInt16(i)}";
            case "uuid":
                return $"'{recordsReader.GetGuid(i)}'";
            case "bytea":
                // Binary data is written as a hex string and turned back into bytes with decode.
                return $"decode('{Convert.ToHexString((byte[])recordsReader.GetValue(i))}', 'hex')";
            default:
                throw new DomainException($"Не удалось определить тип поля", 400);
        }
    }

    /// <summary>
    /// Two field sets match when they have the same count and every earlier field has a namesake
    /// with equal Description, Note and DataType. Order does not matter.
    /// </summary>
    private bool IsSameVersionFields(List<RefbookVersionFieldEntity> prevFields, List<RefbookVersionFieldEntity> fields)
    {
        if (prevFields.Count != fields.Count)
            return false;

        foreach (var prevField in prevFields)
        {
            var field = fields.FirstOrDefault(x => x.Name == prevField.Name);
            if (field == null || prevField.Description != field.Description || prevField.Note != field.Note || prevField.DataType != field.DataType)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Builds a field from one metadata row, lowercasing the name. The source type code picks the
    /// type name, and any code missing from the switch stops the download with a DomainException.
    /// </summary>
    private RefbookVersionFieldEntity GetField(string name, string caption, string description, int valueType, int valueSize, int valueScale)
    {
        var field = new RefbookVersionFieldEntity()
        {
            Name = name.ToLower(),
            Description = caption,
            Note = description,
        };

        switch (valueType)
        {
            case 1:
                field.DataType = "bigint";
                break;
            case 3:
                field.DataType = "boolean";
                break;
            case 4:
            case 13: //text
            case 21: //image
                field.DataType = "text";
                break;
            case 5:
                field.DataType = "timestamptz";
                break;
            case 6:
                field.DataType = "decimal";
                break;
            case 9:
                field.DataType = "integer";
                break;
            case 15:
                field.DataType = "smallint";
                break;
            case 18:
                field.DataType = "tinyint";
                break;
            case 19:
                field.DataType = "uuid";
                break;
            case 20:
                field.DataType = "bytea";
                break;
            case 23:
                field.DataType = "date";
                break;
            default:
                throw new DomainException($"Не удалось определить тип поля", 400);
        }

        return field;
    }

    /// <summary>
    /// Defines one column per field in Fields order, naming the table
    /// "&lt;code&gt;__&lt;major&gt;.&lt;minor&gt;" in schema nsi; for example, code "goods" at
    /// version 2.0 gives nsi."goods__2.0".
    /// </summary>
    private async Task CreateTableAsync(RefbookEntity refbook, RefbookVersionEntity refbookVersion, CancellationToken cancellationToken)
    {
        var columns = new List<string>();
        foreach (var field in refbookVersion.Fields)
        {
            var fieldName = field.Name.HandleSqlKeywords();
            var pgDataType = field.DataType.GetMsToPgDataType();
            var columnDefinition = $"{fieldName} {pgDataType}";
            columns.Add(columnDefinition);
        }

        // The new table is handed to the database owner returned by the context, in the same
        // statement as its creation.
        var owner = _context.GetDataBaseOwner(cancellationToken);

        var sqlCreateTable = $@"
                        CREATE TABLE nsi.""{refbook.Code}__{refbookVersion.Major}.{refbookVersion.Minor}"" (
                            {string.Join(",\n", columns)}
                        );
                        alter table nsi.""{refbook.Code}__{refbookVersion.Major}.{refbookVersion.Minor}"" owner to {owner};";

        await _context.Database.ExecuteSqlRawAsync(sqlCreateTable, cancellationToken);
    }

    /// <summary>
    /// Queues every protocol tied to a successful download of this refbook, but only when its
    /// settings ask for it and this version is still the latest. Any exception here is caught and
    /// dropped, after the download has already been committed.
    /// </summary>
    private async Task QueueExecuteRelatedProtocolsAsync(RefbookVersionEntity refbookVersion)
    {
        try
        {
            // The setting JSON is read as the base type and cast, so settings of any other kind
            // give null and end the method.
            var settingData = JsonSerializer.Deserialize<RefbookSettingDataBase>(
                (await _context.RefbookSettings
                .FirstOrDefaultAsync(x => x.RefbookId == refbookVersion.RefbookId)).Data) as RefbookSettingDataExternal;

            if (settingData == null || !settingData.ExecuteRelatedProtocolOnLoad)
                return;

            var lastRefbookVersion = await _context.RefbookVersions
                    .Include(x => x.Refbook)
                    .Where(x => x.RefbookId == refbookVersion.RefbookId)
                    .OrderByDescending(x => x.Major * 100000 + x.Minor)
                    .FirstOrDefaultAsync();

            // A version ranked above this one by the same Major * 100000 + Minor rule means this
            // load is not the latest, so nothing is queued.
            if (lastRefbookVersion.Id != refbookVersion.Id)
                return;

            // jsonb @> needs RunEvents to hold a match for each of the three objects: one for the
            // event type marker, one for this RefbookCode and one for Disabled false. {0} is bound
            // by FromSqlRaw to the refbook code.
            var protocolIds = await _context.Protocols.FromSqlRaw($@"
select *
from nsi_service.protocol
where data->'RunEvents'@>jsonb_build_array(jsonb_build_object('!t', '{nameof(RefbookLastVersionSuccessDownloadProtocolRunEvent)}'), jsonb_build_object('RefbookCode', {{0}}), jsonb_build_object('Disabled', false))", refbookVersion.Refbook.Code)
                .Select(x => x.Id)
                .ToListAsync();

            foreach (var protocolId in protocolIds)
            {
                // Each matching protocol is queued with an empty value dictionary.
                await _protocolService.QueueExecuteAsync(protocolId, new Dictionary<string, ProtocolValueContextBase>(), new(), null);
            }
        }
        catch (Exception)
        {
        }

    }

}
