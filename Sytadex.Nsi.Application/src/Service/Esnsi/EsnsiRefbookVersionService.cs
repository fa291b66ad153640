/*
 * Imports the latest version of an ESNSI classifier into the NSI database, either directly or as a
 * queued background task. DownloadRefbookVersionAsync uses the "NsiEsnsi" HTTP client to fetch the
 * classifier description and its attribute structure, and records a new version with one field per
 * attribute. It then creates a permanent table and a temporary table of the same shape, streams
 * the zipped CSV export into the temporary table in batches, and copies the rows across. The
 * version, tables and rows share one transaction that is rolled back on failure. After the commit,
 * protocols bound to the refbook's last-version event are queued.
 */
using System.Globalization;
using System.IO.Compression;
using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using AutoMapper;
using Sytadex.Nsi.Application.Protocol.Values;
using Sytadex.Nsi.Application.Service.Protocol;
using Sytadex.Nsi.Application.Service.QueueTask;
using Sytadex.Nsi.Application.Service.Refbook;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto.Refbook;
using CsvHelper;
using CsvHelper.Configuration;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;

namespace Sytadex.Nsi.Application.Service.Esnsi;

public class EsnsiRefbookVersionService
{
    private readonly NsiDbContext _context;
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly ProtocolService _protocolService;
    private readonly QueueTaskService _queueTaskService;

    public EsnsiRefbookVersionService(NsiDbContext context, IMapper mapper, IHttpClientFactory httpClientFactory, ProtocolService protocolService, QueueTaskService queueTaskService)
    {
        _context = context;
        _httpClientFactory = httpClientFactory;
        _protocolService = protocolService;
        _queueTaskService = queueTaskService;
    }

    /// <summary>
    /// Saves the task before running it, so the task row already exists when QueueTaskService
    /// starts it. Returns the Guid that RunAsync produces.
    /// </summary>
    public async Task<Guid> QueueDownloadRefbookVersionAsync(string refbookCode, CancellationToken cancellationToken = default)
    {
        var context = new QueueTaskEsnsiRefbookVersionDownloadContext(refbookCode);
        QueueTaskEntity queueTask = QueueTaskEntity.New(QueueTaskTypeEnum.EsnsiRefbookVersionDownload, $"Загрузка ЕСНСИ справочника '{refbookCode}' последней версии", context);
        await _context.QueueTasks.AddAsync(queueTask, cancellationToken);
        await _context.SaveChangesAsync(cancellationToken);
        return await _queueTaskService.RunAsync(queueTask, cancellationToken);
    }

    public async Task DownloadRefbookVersionAsync(string refbookCode, CancellationToken cancellationToken = default)
    {
        // Drops a three-character prefix and parses the rest as the numeric classifier id, so
        // "es_123" gives 123. A non-numeric remainder makes int.Parse throw before any transaction
        // starts. The code is rebuilt below as "es_" plus the id.
        int id = int.Parse(refbookCode.Substring(3));
        string requestString = $"classifiers/{id}";

        var request = new HttpRequestMessage(HttpMethod.Get, requestString);
        using HttpClient esnsiHttpClient = _httpClientFactory.CreateClient("NsiEsnsi");

        using IDbContextTransaction transaction = _context.Database.BeginTransaction();
        // Everything up to the commit runs inside the transaction, including the raw SQL table
        // creation and inserts, so a failure at any step rolls back all of them.
        try
        {
            HttpResponseMessage responseDescription = await esnsiHttpClient.SendAsync(request, cancellationToken);

            string content = await responseDescription.Content.ReadAsStringAsync(cancellationToken);
            if (responseDescription.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception($"Ошибка запроса к сервису ЕСНСИ. Uri: {requestString}; ResponseStatus: {responseDescription.StatusCode}; Content: {content}");
            }

            JsonNode description = JsonNode.Parse(content)!;

            // The remote classifier version becomes the major number, and the minor number is
            // always 0 for ESNSI imports.
            int major = description["classifier"]!["version"]!.GetValue<int>();
            int minor = 0;

            // Refuses the import if any stored version is equal or newer. For example, with
            // version 5 stored, a remote version of 5 throws, while 6 proceeds.
            if (await _context.RefbookVersions.AnyAsync(x => x.Refbook.Code == string.Format("es_{0}", id.ToString()) && x.Major >= major, cancellationToken))
            {
                throw new Exception("Последняя версия справочника уже загружена");
            }

            // Matches on both the rebuilt code and the "esnsi" refbook type. FirstOrDefaultAsync
            // yields null when there is no such refbook.
            RefbookEntity refbook = await _context.Refbooks.FirstOrDefaultAsync(x => x.Code == string.Format("es_{0}", id.ToString()) && x.RefbookType.Name == "esnsi", cancellationToken);

            var refbookVersion = new RefbookVersionEntity()
            {
                Refbook = refbook,
                Major = major,
                Minor = minor,
                CreateDate = description["createdAt"]!.GetValue<DateTime>(),
                PublishDate = description["createdAt"]!.GetValue<DateTime>(),
                Fields = []
            };

            requestString = $"classifiers/{id}/structure";
            request = new HttpRequestMessage(HttpMethod.Get, requestString);
            responseDescription = await esnsiHttpClient.SendAsync(request, cancellationToken);

            content = await responseDescription.Content.ReadAsStringAsync(cancellationToken);
            if (responseDescription.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception($"Ошибка запроса к сервису ЕСНСИ. Uri: {requestString}; ResponseStatus: {responseDescription.StatusCode}; Content: {content}");
            }

            JsonNode structure = JsonNode.Parse(content)!;
            foreach (JsonNode? attribute in structure["attributes"]!.AsArray())
            {
                // Name and Description both use the lower-cased attribute name after
                // ReplaceColumnName, so they are always equal here.
                var field = new RefbookVersionFieldEntity
                {
                    Name = ReplaceColumnName(id, attribute!["name"]!.GetValue<string>().ToLower()),
                    DataType = GetFieldType(attribute),
                    Description = ReplaceColumnName(id, attribute!["name"]!.GetValue<string>().ToLower()),
                    Note = string.Empty
                };
                refbookVersion.Fields.Add(field);
            }

            // Saving here gives refbookVersion the Id that RemoveOldVersions receives further
            // down, while the transaction is still open.
            await _context.RefbookVersions.AddAsync(refbookVersion, cancellationToken);
            await _context.SaveChangesAsync(cancellationToken);

            // Создаем таблицу
            await CreateTableAsync(id, major, structure, false, cancellationToken);
            // The permanent table receives the final rows, and the temporary table is the staging
            // target that LoadDataAsync fills and then drops.
            await CreateTableAsync(id, major, structure, true, cancellationToken);

            // Загрузка элементов справочника
            await LoadDataAsync(id, major, structure, cancellationToken);

            // Удаление старых версий
            await RefbookVersionService.RemoveOldVersions(_context, refbook, refbookVersion.Id, cancellationToken);

            // Завершение транзакции
            transaction.Commit();

            // Runs only after a successful commit. That method swallows its own exceptions, so a
            // failure there cannot trigger the rollback in the catch below.
            await QueueExecuteRelatedProtocolsAsync(refbookVersion);
        }
        catch (Exception)
        {
            // Undoes the version record, the created tables and any inserted rows, then rethrows
            // the original exception to the caller.
            transaction.Rollback();
            throw;
        }

        return;
    }

    /// <summary>
    /// Quotes the SQL keywords "order" and "group" and turns '-' and ':' into '_', so "a-b:c"
    /// becomes "a_b_c". The result names the stored fields and keys the column lookup in
    /// LoadDataAsync, so both must use the same mapping.
    /// </summary>
    private string ReplaceColumnName(int id, string columnName)
    {
        switch (columnName)
        {
            case "order":
                columnName = "\"order\"";
                break;
            case "group":
                columnName = "\"group\"";
                break;
        }

        return columnName.Replace("-", "_").Replace(":", "_");
    }

    /// <summary>
    /// Unlike ReplaceColumnName, this always wraps the name in double quotes and doubles any
    /// embedded quote, so "my-col" becomes "\"my_col\"". DDL and INSERT column lists use this form.
    /// </summary>
    private static string QuoteColumnName(string columnName)
    {
        string name = columnName.Replace("-", "_").Replace(":", "_");
        return $"\"{name.Replace("\"", "\"\"")}\"";
    }

    private string GetFieldType(JsonNode field)
    {
        // Only "INTEGER" or "integer" map to integer, and every other type, including dates and
        // numbers, becomes text. Table creation, field records and value formatting all call this,
        // so they agree on each column's type.
        return field["dataType"]!.GetValue<string>() is "INTEGER" or "integer" ? "integer" : "text";
    }

    /// <summary>
    /// Columns follow the order of the structure's attributes. With temp false it creates
    /// nsi."es_{id}__{major}.0" and hands ownership to the database owner. With temp true it
    /// creates an unqualified temporary table "tmp_{id}__{major}" that lives only in the current
    /// database session.
    /// </summary>
    private async Task CreateTableAsync(int id, int major, JsonNode refbookPasport, bool temp, CancellationToken cancellationToken)
    {
        var list = new List<string>();
        foreach (JsonNode? attribute in refbookPasport["attributes"]!.AsArray())
        {
            string sqlCode = attribute!["name"]!.GetValue<string>().ToLower();
            sqlCode = QuoteColumnName(sqlCode);
            string type = GetFieldType(attribute);
            string row = $"{sqlCode} {type}";
            list.Add(row);
        }

        string owner = _context.GetDataBaseOwner(cancellationToken);

        string sql = temp
            ? $"CREATE TEMP TABLE \"tmp_{id}__{major}\" (\r\n                    {string.Join(",\n", list)}\r\n                );"
            : $"CREATE TABLE nsi.\"es_{id}__{major}.0\" (\r\n                    {string.Join(",\n", list)}\r\n                );\r\n                alter table nsi.\"es_{id}__{major}.0\" owner to {owner};";

        await _context.Database.ExecuteSqlRawAsync(sql, cancellationToken);
    }

    private async Task LoadDataAsync(int id, int major, JsonNode refbookPasport, CancellationToken cancellationToken)
    {
        using HttpClient esnsiHttpClient = _httpClientFactory.CreateClient("NsiEsnsi");

        // The extraction folder and zip path are both keyed by id and major, for example "123_5"
        // and "123_5_csv.zip" under the system temp path.
        string fileFolder = Path.Combine(Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar), $"{id}_{major}");
        string zipFileName = $"{id}_{major}_csv.zip";
        string zipFilePath = Path.Combine(Path.GetTempPath(), zipFileName);

        try
        {
            int loadTryCount = 3;
            // The export can be large, so the timeout is raised to 30 minutes before the first
            // request on this client.
            esnsiHttpClient.Timeout = new TimeSpan(0, 30, 0);
            // Up to three download attempts are made. Zero bytes in the body means no file is
            // ready yet, so the code asks ESNSI to prepare the export via
            // classifiers/{id}/request, waits three seconds and tries again. Any bytes end the
            // loop.
            do
            {
                loadTryCount--;
                string requestString = $"classifiers/{id}/file?extension=CSV&encoding=UTF_8";
                var request = new HttpRequestMessage(HttpMethod.Get, requestString);

                HttpResponseMessage responseFile = await esnsiHttpClient.SendAsync(request);

                if (!responseFile.IsSuccessStatusCode)
                {
                    throw new Exception($"Ошибка при запросе файла с ЕСНСИ: StatusCode: '{responseFile.StatusCode}'. Content: '{responseFile.Content.ToString()}'");
                }

                using Stream source = await responseFile.Content.ReadAsStreamAsync();

                string tempPath = Path.GetTempPath();
                using (FileStream fs = File.Create(Path.Combine(tempPath, zipFileName)))
                {
                    byte[] header = new byte[4];
                    // The first four bytes are read only to probe for an empty body. They are
                    // written to the file before the remaining stream is copied, so the zip stays
                    // intact.
                    int readed = await source.ReadAsync(header, 0, 4);

                    if (readed == 0)
                    {
                        request = new HttpRequestMessage(HttpMethod.Get, $"classifiers/{id}/request");

                        responseFile = await esnsiHttpClient.SendAsync(request);
                        if (!responseFile.IsSuccessStatusCode)
                        {
                            throw new Exception($"Ошибка при запросе файла с ЕСНСИ: StatusCode: '{responseFile.StatusCode}'. Content: '{responseFile.Content.ToString()}'");
                        }

                        Thread.Sleep(3000);
                        continue;
                    }

                    await fs.WriteAsync(header, 0, readed);
                    await source.CopyToAsync(fs);
                    break;
                }
            } while (loadTryCount > 0);

            // Existing files from an earlier run with the same id and major are overwritten. Only
            // the first *.csv file found is loaded.
            ZipFile.ExtractToDirectory(zipFilePath, fileFolder, true);

            string? fileNameEsnsi = Directory.EnumerateFiles(fileFolder, "*.csv").FirstOrDefault();
            if (fileNameEsnsi == null)
            {
                throw new Exception("Не удалось найти csv файл");
            }

            using (var streamReader = new StreamReader(fileNameEsnsi))
            {
                // ESNSI CSV uses ';' as its separator. A null BadDataFound stops CsvHelper from
                // reporting malformed fields instead of reading them.
                var config = new CsvConfiguration(CultureInfo.InvariantCulture)
                {
                    Delimiter = ";",
                    BadDataFound = null
                };
                using (var csv = new CsvReader(streamReader, config))
                {
                    csv.Read();
                    csv.ReadHeader();
                    var descriptionColumns = new Dictionary<string, (string Type, bool Required)>();

                    // Maps each attribute's normalized name to its type and to whether any rule
                    // has code "required" with value "true", ignoring case. Dictionary.Add throws
                    // if two attributes normalize to the same name.
                    foreach (JsonNode? attribute in refbookPasport["attributes"]!.AsArray())
                    {
                        string sqlCode = attribute!["name"]!.GetValue<string>().ToLower();
                        descriptionColumns.Add(ReplaceColumnName(id, sqlCode), (GetFieldType(attribute), attribute["rules"]!.AsArray().Any(x => x!["code"]!.GetValue<string>() == "required" && x["value"]!.GetValue<string>().ToLower() == "true")));
                    }

                    // The three lists stay aligned by position. For each CSV column that matches
                    // an attribute, they hold the quoted SQL name, the lookup key and the column's
                    // index in the CSV record.
                    var columns = new List<string>();
                    var quotedColumns = new List<string>();
                    var fieldIndexes = new List<int>();
                    int headerIndex = -1;
                    foreach (string? column in csv.HeaderRecord!)
                    {
                        headerIndex++;
                        string sqlCode = column!.ToLower();
                        if (!descriptionColumns.ContainsKey(ReplaceColumnName(id, sqlCode))) continue;
                        quotedColumns.Add(QuoteColumnName(sqlCode));
                        sqlCode = ReplaceColumnName(id, sqlCode);
                        columns.Add(sqlCode);
                        fieldIndexes.Add(headerIndex);
                    }

                    string insertHeader = $"INSERT INTO \"tmp_{id}__{major}\"({string.Join(",", quotedColumns)}) VALUES ";
                    // Rows are sent 500 per INSERT statement, so 1201 data rows give statements of
                    // 500, 500 and 201 rows.
                    int chunkSize = 500;
                    int chunkCount = 0;
                    StringBuilder valuesBuilder = new StringBuilder();
                    valuesBuilder.Append(insertHeader);

                    while (csv.Read())
                    {
                        if (chunkCount > 0) valuesBuilder.Append(", ");
                        chunkCount++;

                        valuesBuilder.Append("(");
                        for (int i = 0; i < columns.Count; i++)
                        {
                            // The out variable is reset on every column. CSV headers with no
                            // matching attribute, such as "extid", are skipped when the header
                            // is read, so every column here has a known type.
                            if (!descriptionColumns.TryGetValue(columns[i], out var column) && columns[i].ToLower() == "extid")
                            {
                                column = descriptionColumns["id"];
                            }

                            if (column.Type == "integer")
                            {
                                string value = csv.GetField(fieldIndexes[i]);
                                // A blank integer cell is stored as null, and other values are
                                // sent as quoted literals cast with ::integer.
                                if (string.IsNullOrWhiteSpace(value)) valuesBuilder.Append("null");
                                else valuesBuilder.Append($"'{value.Replace("'", "''")}'::integer");
                            }
                            else
                            {
                                // Single quotes are doubled for SQL. Braces are doubled because
                                // ExecuteSqlRawAsync treats the SQL as a format string and turns
                                // "{{" back into "{".
                                string value = csv.GetField(fieldIndexes[i]).Replace("'", "''").Replace("{", "{{").Replace("}", "}}");
                                valuesBuilder.Append($"'{value}'");
                            }

                            if (i < columns.Count - 1) valuesBuilder.Append(", ");
                        }

                        valuesBuilder.Append(")");

                        if (chunkCount >= chunkSize)
                        {
                            await _context.Database.ExecuteSqlRawAsync(valuesBuilder.ToString(), cancellationToken);
                            chunkCount = 0;
                            valuesBuilder.Clear();
                            valuesBuilder.Append(insertHeader);
                        }
                    }

                    // Sends the last partial batch. chunkCount is 0 only when the row count is an
                    // exact multiple of 500 or the file has no data rows.
                    if (chunkCount > 0)
                    {
                        await _context.Database.ExecuteSqlRawAsync(valuesBuilder.ToString(), cancellationToken);
                    }


                    string query =
                        $@"
insert into nsi.""es_{id}__{major}.0""({string.Join(",", quotedColumns)})
select
    {string.Join(",", quotedColumns)}
from ""tmp_{id}__{major}""
";
                    // Key attributes, ordered by autokeyBaseOrder, set the row order when rows are
                    // copied from the temporary table. With no key attributes, no ORDER BY is
                    // added.
                    var keyColumns = refbookPasport["attributes"]!.AsArray().Where(x => x!["key"]!.GetValue<bool>()).OrderBy(x => x!["autokeyBaseOrder"]!.GetValue<int>()).ToList();
                    if (keyColumns.Count > 0)
                    {
                        query += @$"
order by {string.Join(", ", keyColumns.Select(x => QuoteColumnName(x!["name"]!.GetValue<string>().ToLower())))}";
                    }

                    await _context.Database.ExecuteSqlRawAsync(query, cancellationToken);

                    // Drops the staging table inside the open transaction once its rows are copied
                    // into the permanent table.
                    await _context.Database.ExecuteSqlRawAsync($@"drop table ""tmp_{id}__{major}""", cancellationToken);
                }
            }
        }
        catch (Exception exception)
        {
            throw exception;
        }
        finally
        {
            // Runs on success and failure alike, so no zip or extracted folder is left in the temp
            // directory.
            if (File.Exists(zipFilePath))
            {
                File.Delete(zipFilePath);
            }

            if (Directory.Exists(fileFolder))
            {
                Directory.Delete(fileFolder, true);
            }
        }
    }

    private async Task QueueExecuteRelatedProtocolsAsync(RefbookVersionEntity refbookVersion)
    {
        try
        {
            // The refbook's setting JSON is read as the base setting type. Only the external
            // variant can opt in through ExecuteRelatedProtocolOnLoad, and any other variant
            // returns early.
            RefbookSettingDataExternal settingData = JsonSerializer.Deserialize<RefbookSettingDataBase>((await _context.RefbookSettings.FirstOrDefaultAsync(x => x.RefbookId == refbookVersion.RefbookId)).Data) as RefbookSettingDataExternal;
            if (settingData is null || !settingData.ExecuteRelatedProtocolOnLoad) return;

            // Stops unless this version is the newest, ranked by Major * 100000 + Minor. For
            // example, 3.2 ranks as 300002 and beats 2.99999 at 299999.
            if ((await _context.RefbookVersions.Include(x => x.Refbook).Where(x => x.RefbookId == refbookVersion.RefbookId).OrderByDescending(x => x.Major * 100000L + x.Minor).FirstOrDefaultAsync())!.Id != refbookVersion.Id) return;

            // Selects protocols whose RunEvents JSON contains an entry of this event type for this
            // refbook code that is not disabled. Each "{{{{" survives interpolation as "{{", which
            // FromSqlRaw then formats to "{".
            string sql = @$"
select *
from nsi_service.protocol
where data->'RunEvents'@>'[{{{{""!t"":""RefbookLastVersionSuccessDownloadProtocolRunEvent""}}}}, {{{{""RefbookCode"":""{refbookVersion.Refbook.Code.Replace("'", "''")}""}}}}, {{{{""Disabled"": false}}}}]'";

            List<int> protocols = await _context.Protocols.FromSqlRaw(sql).Select(x => x.Id).ToListAsync();
            foreach (int protocol in protocols)
            {
                Dictionary<string, ProtocolValueContextBase> values = new();
                Dictionary<string, FormFileOpenReadStream> uploadFiles = new();
                // Each matching protocol is queued with no input values and no uploaded files.
                await _protocolService.QueueExecuteAsync(protocol, values, uploadFiles);
            }
        }
        catch (Exception)
        {
            //ignore
        }
    }
}
