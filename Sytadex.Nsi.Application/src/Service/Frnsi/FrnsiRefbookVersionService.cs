/*
 * Downloads one version of a federal refbook from the FRNSI service and stores it as its own table
 * in the nsi schema. QueueDownloadRefbookVersionAsync only saves a queue task and hands it to
 * QueueTaskService. DownloadRefbookVersionAsync does the work in one database transaction: it
 * checks that the version is new, reads the passport, stores version and field metadata, creates a
 * permanent table and a temporary one, fills them from a zipped CSV and removes older versions.
 * Metadata, table definitions and inserts all pass column names through ReplaceColumnName and
 * types through GetFieldType, so they agree. Related protocols are queued after commit.
 */
using AutoMapper;

using Sytadex.Nsi.Application.Service.NsiRosminzdrav;
using Sytadex.Nsi.Application.Service.Protocol;
using Sytadex.Nsi.Application.Service.QueueTask;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto.Frnsi;
using Sytadex.Nsi.DAL;

using CsvHelper;
using CsvHelper.Configuration;

using Microsoft.EntityFrameworkCore;

using NpgsqlTypes;

using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

using Serilog;

namespace Sytadex.Nsi.Application.Service.Frnsi;

/// <summary>
/// Сервис таблиц версий справочников федеральных кабинетов
/// </summary>
public class FrnsiRefbookVersionService(
    NsiDbContext context,
    IMapper mapper,
    NsiRosminzdravClientFactory nsiRosminzdravClientFactory,
    ProtocolService protocolService,
    QueueTaskService queueTaskService
    ) : ListService(mapper)
{
    private readonly NsiDbContext _context = context;
    /// <summary>
    /// Supplies both the HTTP client and the Token that is put into the passport query string.
    /// </summary>
    private readonly NsiRosminzdravClientFactory _nsiRosminzdravClientFactory = nsiRosminzdravClientFactory;
    private readonly ProtocolService _protocolService = protocolService;
    private readonly QueueTaskService _queueTaskService = queueTaskService;

    /// <summary>
    /// Инициировать загрузку версии справочника из ФРНСИ
    /// </summary>
    public async Task<Guid> QueueDownloadRefbookVersionAsync(
        string federalOid,
        QueueFrnsiRefbookVersionDownloadRequest frnsiRefbookVersionDownloadRequest,
        CancellationToken cancellationToken = default)
    {
        // The queued context keeps only the OID and the version string from the request.
        var queueTaskContext = new QueueTask.QueueTaskFrnsiRefbookVersionDownloadContext(
            federalOid,
            frnsiRefbookVersionDownloadRequest.Version
            );

        var queueTask = QueueTaskEntity.New(
            QueueTaskTypeEnum.FrnsiRefbookVersionDownload,
            $"Загрузка федерального справочника '{federalOid}' версии '{frnsiRefbookVersionDownloadRequest.Version}'",
            queueTaskContext
            );

        // The task is saved before RunAsync receives it. The Guid returned to the caller is
        // whatever RunAsync returns.
        await _context.QueueTasks.AddAsync(queueTask, cancellationToken);
        await _context.SaveChangesAsync(cancellationToken);

        return await _queueTaskService.RunAsync(queueTask, cancellationToken);
    }

    /// <summary>
    /// Загрузить версию справочника из ФРНСИ
    /// </summary>
    public async Task DownloadRefbookVersionAsync(
        string federalOid,
        FrnsiRefbookVersionDownloadRequest frnsiRefbookVersionDownloadRequest,
        CancellationToken cancellationToken = default)
    {
        // Metadata writes, table creation and data inserts share this transaction. Because
        // PostgreSQL DDL is transactional, a failure at any step also rolls back the created
        // tables.
        var transaction = _context.Database.BeginTransaction();

        try
        {
            // The version must look like "major.minor" with integer parts, e.g. "4.12" gives major
            // 4 and minor 12. Text without a dot or with non-numeric parts throws, which rolls
            // back. Parts after the second are ignored.
            var majorN = int.Parse(frnsiRefbookVersionDownloadRequest.Version.Split(".")[0]);
            var minorN = int.Parse(frnsiRefbookVersionDownloadRequest.Version.Split(".")[1]);

            // Duplicates are found by refbook code plus numeric major and minor, so "4.012" and
            // "4.12" count as the same version.
            var versionExist = await _context.RefbookVersions.AnyAsync(x => x.Refbook.Code == federalOid
                && x.Major == majorN
                && x.Minor == minorN, cancellationToken);
            if (versionExist) throw new Exception("Версия справочника уже загружена");

            var requestUri = $"passport?userKey={_nsiRosminzdravClientFactory.Token}&identifier={federalOid}&version={frnsiRefbookVersionDownloadRequest.Version}";
            var request = new HttpRequestMessage(HttpMethod.Get, requestUri);
            var response = await _nsiRosminzdravClientFactory.CreateClient().SendAsync(request, cancellationToken);
            var responseStr = await response.Content.ReadAsStringAsync(cancellationToken);

            // Any status other than 200 aborts with the URI, status and body in the message.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception($"Ошибка запроса к сервису ФРНСИ. Uri: {requestUri}; ResponseStatus: {response.StatusCode}; Content: {responseStr}");
            }

            var refbookPasport = JsonNode.Parse(responseStr);

            var refbook = await _context.Refbooks.FirstOrDefaultAsync(x => x.Code == federalOid, cancellationToken);

            var refbookVersion = new RefbookVersionEntity()
            {
                Refbook = refbook,
                Major = majorN,
                Minor = minorN,
                CreateDate = refbookPasport["createDate"].GetValue<DateTime>(),
                PublishDate = refbookPasport["publishDate"].GetValue<DateTime>(),
                Fields = new List<RefbookVersionFieldEntity>()
            };

            // One field entity is made per passport field, using the same name and type rules as
            // CreateTableAsync so the metadata matches the real columns.
            foreach (var f in refbookPasport["fields"].AsArray())
            {
                var refbookVersionField = new RefbookVersionFieldEntity()
                {
                    Name = ReplaceColumnName(federalOid, f["field"].GetValue<string>().ToLower()),
                    DataType = GetFieldType(federalOid, f),
                    Description = f["alias"].GetValue<string>(),
                    Note = f["description"]?.GetValue<string>()
                };

                // The raw, not lowercased, name is compared, so only a field named exactly
                // "COMMENT" gets the fallback description.
                if (string.IsNullOrWhiteSpace(refbookVersionField.Description)
                    && f["field"].GetValue<string>() == "COMMENT")
                {
                    refbookVersionField.Description = "Комментарий";
                }

                refbookVersion.Fields.Add(refbookVersionField);
            }

            await _context.RefbookVersions.AddAsync(refbookVersion, cancellationToken);
            // Saving here gives refbookVersion its Id, which is later passed to RemoveOldVersions.
            await _context.SaveChangesAsync(cancellationToken);

            // Both the permanent table and the staging table must exist before LoadDataAsync
            // inserts into staging and copies into the permanent table.
            await CreateTableAsync(federalOid, frnsiRefbookVersionDownloadRequest.Version, refbookPasport, false, cancellationToken);
            await CreateTableAsync(federalOid, frnsiRefbookVersionDownloadRequest.Version, refbookPasport, true, cancellationToken);
            await LoadDataAsync(federalOid, frnsiRefbookVersionDownloadRequest.Version, refbookPasport, cancellationToken);
            await Refbook.RefbookVersionService.RemoveOldVersions(_context, refbook, refbookVersion.Id, cancellationToken);

            // Protocols are queued only after the new version has been committed.
            transaction.Commit();

            await QueueExecuteRelatedProtocolsAsync(refbookVersion);            
        }
        catch (Exception)
        {
            transaction.Rollback();
            throw;
        }
        finally
        {
            transaction?.Dispose();
        }
    }

    /// <summary>
    /// Создать таблицу таблицу, описывающую поля справочника
    /// </summary>
    private async Task CreateTableAsync(string federalOid,
        string version,
        JsonNode refbookPasport,
        bool temp,
        CancellationToken cancellationToken)
    {
        var collectFields = new List<string>();

        foreach (var field in refbookPasport["fields"].AsArray())
        {
            var column = field["field"].GetValue<string>().ToLower();

            column = ReplaceColumnName(federalOid, column);

            // Builds one "column type" definition per passport field, e.g. field "EXTID" with
            // dataType "INTEGER" becomes "id integer".
            var columnDefinition = column + " " + GetFieldType(federalOid, field);

            collectFields.Add(columnDefinition);
        }

        var owner = _context.GetDataBaseOwner(cancellationToken);

        // The table name is the OID, two underscores and the version, e.g. OID "1.2.3" with
        // version "4.12" gives "1.2.3__4.12". It is then placed inside double quotes.
        var tableName = EscapeIdentifier(federalOid + "__" + version);

        // With temp false the table is created in schema nsi. With temp true a TEMP table prefixed
        // "tmp_" is made; PostgreSQL keeps it only for the current session, and the open
        // transaction holds that connection for LoadDataAsync.
        var createTableSql = !temp ?
            @$"CREATE TABLE nsi.""{tableName}"" (
                    {string.Join(",\n", collectFields)}
                );
                alter table nsi.""{tableName}"" owner to {owner};" :
            @$"CREATE TEMP TABLE ""tmp_{tableName}"" (
                    {string.Join(",\n", collectFields)}
                );
                alter table nsi.""{tableName}"" owner to {owner};";

        await _context.Database.ExecuteSqlRawAsync(createTableSql, cancellationToken);
    }

    private static string EscapeIdentifier(string name)
    {
        // Doubles each double quote, the escape for a PostgreSQL quoted identifier: a"b becomes
        // a""b.
        return name.Replace("\"", "\"\"");
    }

    /// <summary>
    /// Maps a lowercased passport or CSV column name to the text used as its SQL column. The two
    /// refbook-specific cases return early, before the hyphen and colon replacement.
    /// </summary>
    private string ReplaceColumnName(string federalOid, string columnName)
    {
        // У справочника OID 1.2.643.5.1.13.13.11.1522 поле василось collection, переноменовываем его, чтобы не было конфликта
        if (federalOid == "1.2.643.5.1.13.13.11.1522" && columnName == "collection")
        {
            return "collection_npa";
        }

        // У справочника OID 1.2.643.5.1.13.13.99.2.805 есть поле collection, но оно пустое. Поэтому переноменовываем его, чтобы не было конфликта
        if (federalOid == "1.2.643.5.1.13.13.99.2.805" && columnName == "collection")
        {
            return "collection_dict_ids";
        }

        // "extid" becomes "id" here, so the passport, the CSV header and the ORDER BY all use
        // "id".
        if (columnName == "extid")
        {
            columnName = "id";
        }

        // Wraps names containing the SQL reserved words order, group or desc in double quotes. The
        // test is a substring match, so "ordername" is quoted too, while "description" alone stays
        // bare.
        if ((columnName.Contains("order") || columnName.Contains("group") || columnName.Contains("desc")))
        {            
            if (columnName != "description")
            {                
                columnName = "\"" + columnName + "\"";
            }
        }

        // Replacement runs after quoting, so "sort-order" becomes "\"sort-order\"" and then
        // "\"sort_order\"".
        return columnName.Replace("-", "_").Replace(":", "_");
    }

    /// <summary>
    /// For one refbook the column npa_order_mc is forced to text whatever its passport dataType
    /// says. Every other field follows the general rule.
    /// </summary>
    private string GetFieldType(string federalOid, JsonNode field)
    {
        if (federalOid == "1.2.643.5.1.13.13.11.1072")
        {
            if (field["field"].GetValue<string>().ToLower() == "npa_order_mc")
            {
                return "text";
            } else
            {
                return GetFieldType(field);
            }
        } else
        {
            return GetFieldType(field);
        }
    }

    /// <summary>
    /// Only "INTEGER" or "integer" map to integer. Any other value, including "Integer", becomes
    /// text.
    /// </summary>
    private string GetFieldType(JsonNode field)
    {
        var dataType = field["dataType"].GetValue<string>();
        if (dataType == "INTEGER" || dataType == "integer") return "integer";

        return "text";
    }

    /// <summary>
    /// Загрузить данные справочника
    /// </summary>
    private async Task LoadDataAsync(string federalOid, string version, JsonNode refbookPasport, CancellationToken cancellationToken)
    {
        // Downloads the zip, extracts the CSV, inserts rows into the staging table in batches,
        // copies them into the permanent table and drops the staging table. The finally block
        // deletes the temporary files whether or not this succeeds.
        var http = _nsiRosminzdravClientFactory.CreateClient();

        // The CSV inside the archive is opened as OID_version.csv, e.g. "1.2.3_4.12.csv" extracted
        // from "1.2.3_4.12_csv.zip", in the system temp directory.
        var fileName = federalOid + "_" + version + ".csv";
        var filePath = Path.Combine(Path.GetTempPath(), fileName);

        var zipFileName = federalOid + "_" + version + "_csv.zip";
        var zipFilePath = Path.Combine(Path.GetTempPath(), zipFileName);

        var tableName = EscapeIdentifier(federalOid + "__" + version);

        try
        {
            var request = new HttpRequestMessage(HttpMethod.Get, "dataFiles/" + zipFileName);
            // The timeout is set before the first send on this client. It allows a download of up
            // to 30 minutes.
            http.Timeout = TimeSpan.FromMinutes(30);
            var response = await http.SendAsync(request);

            if (!response.IsSuccessStatusCode)
                throw new Exception($"Ошибка при запросе файла с ФРНСИ: StatusCode: '{response.StatusCode}'. Content: '{response.Content.ToString()}'");

            using (var remoteStream = await response.Content.ReadAsStreamAsync())
            using (var fileStream = File.OpenWrite(Path.Combine(Path.GetTempPath(), zipFileName)))
            {
                remoteStream.CopyTo(fileStream);
            }

            // Распаковываем архив
            System.IO.Compression.ZipFile.ExtractToDirectory(zipFilePath, Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar), true);

            using var streamReader = new StreamReader(filePath);

            // Fields are separated by semicolons and read with invariant culture. BadDataFound =
            // null makes malformed fields, such as stray quotes, read as they are instead of
            // raising an error.
            var csvConfiguration = new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                Delimiter = ";",
                BadDataFound = null
            };

            using var csv = new CsvReader(streamReader, csvConfiguration);

            // The first record is consumed as the header, so later Read calls return data rows
            // only.
            csv.Read();
            csv.ReadHeader();

            // Maps each normalised passport column to its SQL type and isrequired flag. Add throws
            // if two passport fields normalise to the same name.
            var descriptionColumns = new Dictionary<string, (string Type, bool Required)>();
            foreach (var field in refbookPasport["fields"].AsArray())
            {
                var column = field["field"].GetValue<string>().ToLower();

                descriptionColumns.Add(
                    ReplaceColumnName(federalOid, column),
                    (GetFieldType(federalOid, field), field["isrequired"].GetValue<bool>())
                    );                
            }

            var columns = new List<string>();
            // The column list follows the CSV header order, not the passport order. Both pass
            // through ReplaceColumnName, so lookups in descriptionColumns match.
            foreach (var column in csv.HeaderRecord)
            {
                var columnName = column.ToLower();
                columnName = ReplaceColumnName(federalOid, columnName);

                columns.Add(columnName);
            }

            // Строка с началом INSERT INTO
            var insertHeader = $@"INSERT INTO ""tmp_{tableName}""({string.Join(",", columns)}) VALUES ";

            // Размер чанка для вставки
            int chunkSize = 500;
            // Counts rows in the current statement. For example, 1,234 data rows give INSERTs of
            // 500, 500 and, after the loop, 234.
            int currentChunkCount = 0;

            // Создаём строитель для текущего чанка
            StringBuilder valuesBuilder = new StringBuilder();
            valuesBuilder.Append(insertHeader); // начинаем INSERT INTO

            while (csv.Read())
            {
                // Добавляем запятую, если это не первая запись в текущем батче
                if (currentChunkCount > 0)
                {
                    valuesBuilder.Append(", ");
                }
                currentChunkCount++;

                // Начинаем запись строки
                valuesBuilder.Append("(");

                for (int i = 0; i < columns.Count; i++)
                {
                    // Определяем тип столбца из описания столбцов
                    if (!descriptionColumns.TryGetValue(columns[i], out var columnDescription))
                    {
                        if (columns[i].ToLower() == "extid") 
                            columnDescription = descriptionColumns["id"];
                    }

                    // When a header column has no passport entry, columnDescription keeps its
                    // default with a null Type, so the value takes the text branch.
                    if (columnDescription.Type == "integer")
                    {
                        var dataValue = csv.GetField(i);

                        // For integer columns, a blank value becomes NULL and "42" or "-7" is
                        // written bare. Other text such as "12a" is quoted and left to
                        // PostgreSQL's conversion to integer.
                        if (string.IsNullOrWhiteSpace(dataValue))
                        {
                            valuesBuilder.Append("null");
                        }
                        else if (long.TryParse(dataValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out _))
                        {
                            // Для целых чисел экранирование не требуется
                            valuesBuilder.Append(dataValue);
                        }
                        else
                        {
                            // Нечисловое значение передаём экранированной строкой
                            valuesBuilder.Append("'" + dataValue.Replace("'", "''").Replace("{", "{{").Replace("}", "}}") + "'");
                        }
                    }
                    else
                    {
                        // Text values are always quoted, so an empty field becomes '' rather than
                        // NULL. Single quotes are doubled (O'Neil becomes 'O''Neil') and braces
                        // are doubled.
                        string dataValue = csv.GetField(i)
                            .Replace("'", "''")
                            .Replace("{", "{{")
                            .Replace("}", "}}");

                        // Корректно экранируем значения строк, заменяя одинарные кавычки
                        valuesBuilder.Append($"'{dataValue}'");
                    }

                    if (i < columns.Count - 1)
                    {
                        valuesBuilder.Append(", ");
                    }
                }

                // Закрываем строку
                valuesBuilder.Append(")");

                // Если собрали достаточное количество строк для вставки (чанк), выполняем вставку
                if (currentChunkCount >= chunkSize)
                {
                    // Runs the batch of 500 rows, then resets the builder to the INSERT header for
                    // the next batch.
                    string sql = valuesBuilder.ToString();
                    await _context.Database.ExecuteSqlRawAsync(sql, cancellationToken);

                    // Сбрасываем счетчик и начинаем собирать следующий чанк
                    currentChunkCount = 0;
                    valuesBuilder.Clear();
                    valuesBuilder.Append(insertHeader); // Начинаем новый чанк
                }
            }

            // После завершения цикла, выполняем вставку оставшихся данных, если они есть
            if (currentChunkCount > 0)
            {
                // Runs the last partial batch. A CSV with no data rows runs no INSERT and leaves
                // the staging table empty.
                string sql = valuesBuilder.ToString();
                await _context.Database.ExecuteSqlRawAsync(sql, cancellationToken);
            }

            // Copies staging into the permanent table using the same column list on both sides.
            string sqlTable = @$"
insert into nsi.""{tableName}""({string.Join(",", columns)})
select
    {string.Join(",", columns)}
from ""tmp_{tableName}""
";

            // Native key fields sorted by sortOrder form the ORDER BY. For example, "code" with
            // sortOrder 2 and "parent" with sortOrder 1 give "order by parent, code".
            var orderFields = refbookPasport["fields"].AsArray().Where(x => x["isnativekey"].GetValue<bool>()).OrderBy(x => x["sortOrder"].GetValue<int>());

            if (orderFields.Count() > 0) sqlTable += "\r\norder by " + string.Join(", ", orderFields.Select(x => ReplaceColumnName(federalOid, x["field"].GetValue<string>().ToLower())));

            await _context.Database.ExecuteSqlRawAsync(sqlTable, cancellationToken);

            string dropTempTable = $@"drop table ""tmp_{tableName}""";

            // The staging table is dropped once its rows have been copied.
            await _context.Database.ExecuteSqlRawAsync(dropTempTable, cancellationToken);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            // Both temporary files are deleted on success and on failure.
            if (File.Exists(zipFilePath)) File.Delete(zipFilePath);
            if (File.Exists(filePath)) File.Delete(filePath);
        }
    }

    /// <summary>
    /// Queues protocols only when the refbook settings deserialize to RefbookSettingDataExternal
    /// with ExecuteRelatedProtocolOnLoad true, and only when the loaded version is the newest one.
    /// </summary>
    private async Task QueueExecuteRelatedProtocolsAsync(RefbookVersionEntity refbookVersion)
    {
        try
        {
            var settings = (await _context.RefbookSettings.FirstOrDefaultAsync(x => x.RefbookId == refbookVersion.RefbookId)).Data;

            // The settings are deserialized as the base type. The "as" cast gives null for any
            // other subtype, which ends the method.
            var refbookSettingData = JsonSerializer.Deserialize<Dto.Refbook.RefbookSettingDataBase>(settings) as Dto.Refbook.RefbookSettingDataExternal;

            if (refbookSettingData == null || !refbookSettingData.ExecuteRelatedProtocolOnLoad)
            {
                return;
            }

            // The sort key is Major * 100000 + Minor, so 4.12 gives 400012 and ranks above 3.99999
            // at 399999, while minors stay below 100000.
            var lastVersion = await _context.RefbookVersions.Include(x => x.Refbook)
                .Where(x => x.RefbookId == refbookVersion.RefbookId)
                .OrderByDescending(x => x.Major * 100000L + x.Minor)
                .FirstOrDefaultAsync();

            // Если добавляется не последняя версия, то не запускаем протоколы
            if (lastVersion.Id != refbookVersion.Id)
            {
                return;
            }

            // With an array on the right, jsonb @> holds when each of the three objects is
            // contained in some element of RunEvents. One event object with this type tag, this
            // refbook code and Disabled false therefore matches. The JSON is passed as parameter
            // {0}.
            var runEvents = JsonSerializer.Serialize(new object[]
            {
                new Dictionary<string, string> { ["!t"] = "RefbookLastVersionSuccessDownloadProtocolRunEvent" },
                new { RefbookCode = refbookVersion.Refbook.Code },
                new { Disabled = false }
            });

            var protocolIds = _context.Protocols
                .FromSqlRaw(@"
select *
from nsi_service.protocol
where data->'RunEvents'@>{0}::jsonb", runEvents)
                .Select(x => x.Id).ToList();

            foreach (var protocolId in protocolIds)
            {
                var context = new Dictionary<string, Application.Protocol.Values.ProtocolValueContextBase>();
                var dataFiles = new Dictionary<string, FormFileOpenReadStream>();

                // Each matching protocol is queued with an empty value context and no data files.
                await _protocolService.QueueExecuteAsync(protocolId, context, dataFiles, null, default);
            }
        }
        catch (Exception ex)
        {

        }
    }

}
