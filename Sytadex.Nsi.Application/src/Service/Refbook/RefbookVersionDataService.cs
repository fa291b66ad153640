/*
 * Serves the rows of one refbook version as a paged list of dynamic items or as a zipped JSON, CSV
 * or XML export. Both paths resolve the version from RefbookVersions and then pick a table: the
 * latest version of a "mis" refbook is read from nsi.<code>, and any other version from
 * nsi."<code>__<major>.<minor>". Queries are raw SQL run on the EF Core context's own connection,
 * and result column names are rewritten per refbook type and de-duplicated before use. The export
 * streams the data reader into a single zip entry through a writer for the requested format. When
 * the versioned table does not exist, the export writes an empty file instead, with CSV headers
 * taken from the version's field metadata.
 */
using Sytadex.Mis.Core.Common.Exceptions;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.Refbook;
using CsvHelper;
using CsvHelper.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace Sytadex.Nsi.Application.Service.Refbook
{
    /// <summary>
    /// Reads refbook version data through hand-built SQL rather than mapped entities, because each
    /// version's table has its own set of columns.
    /// </summary>
    public class RefbookVersionDataService
    {
        /// <summary>
        /// Supplies both the version metadata queries and the database connection that raw commands
        /// run on.
        /// </summary>
        private readonly NsiDbContext _context;
        /// <summary>
        /// Holds the "sytadex" data source list whose suffixes are stripped from refbook codes
        /// before column names are transformed.
        /// </summary>
        private readonly Extensions.NsiApplicationInitOptions _nsiSytadexOptions;
        private readonly ILogger<RefbookVersionDataService> _logger;
        public RefbookVersionDataService(
            NsiDbContext context,
            Extensions.NsiApplicationInitOptions nsiSytadexOptions,
            ILogger<RefbookVersionDataService> logger)
        {
            _context = context;
            _nsiSytadexOptions = nsiSytadexOptions;
            _logger = logger;
        }

        /// <summary>
        /// Returns one page of a version's rows together with the table's total row count. The
        /// refbook lookup and GetTableName run outside the try, so their exceptions reach the
        /// caller instead of becoming an empty page.
        /// </summary>
        public async Task<PageList<RefbookVersionDataItemView>> ListViewAsync(string refbookCode, string version, RefbookVersionDataRequest refbookVersionDataRequest, CancellationToken cancellationToken)
        {
            var refbook = await _context.Refbooks.Include(x => x.RefbookType).FirstOrDefaultAsync(x => x.Code == refbookCode);
            var tableName = await GetTableName(refbook, version, cancellationToken);

            try
            {
                // Counts every row in the table. The value is read from the first column of the
                // first result row as a long, and is later cast to int for the page detail.
                var countSql = "select count(*) from " + tableName;
                var totalCount = _context.RawSqlQuery(countSql, x => new
                {
                    Count = (long)x[0]
                }, cancellationToken).FirstOrDefault().Count;

                // There is no ORDER BY, so the database alone decides which rows fall on each
                // page.
                var itemSql = new StringBuilder("select * from " + tableName + " ");
                itemSql.AppendLine($"LIMIT {refbookVersionDataRequest.PageSize}");
                // PageNumber is 1-based: PageSize 20 with PageNumber 3 gives OFFSET 40, which
                // skips the first two pages.
                itemSql.AppendLine($"OFFSET {refbookVersionDataRequest.PageSize * (refbookVersionDataRequest.PageNumber - 1)}");

                var list = await GetRefbookVersionDataItemViews(refbook, itemSql.ToString(), cancellationToken);

                return new PageList<RefbookVersionDataItemView>()
                {
                    Items = list,
                    Page = new PageListDetail()
                    {
                        TotalCount = (int)totalCount,
                        PageNumber = refbookVersionDataRequest.PageNumber,
                        PageSize = refbookVersionDataRequest.PageSize
                    }
                };
            }
            catch (Exception ex)
            {
                // A failure in the count or page query is logged here, and the caller gets an
                // empty page that keeps the requested page number and size.
                _logger.LogError($"Message: '{ex.Message}'. StackTrace: {ex.StackTrace}");

                return new PageList<RefbookVersionDataItemView>()
                {
                    Items = new List<RefbookVersionDataItemView>(),
                    Page = new PageListDetail()
                    {
                        TotalCount = 0,
                        PageNumber = refbookVersionDataRequest.PageNumber,
                        PageSize = refbookVersionDataRequest.PageSize
                    },
                };
            }
        }

        /// <summary>
        /// Maps a refbook and a requested version to a schema-qualified table name ready for SQL
        /// text. A blank version or "last" in any letter case means the newest version.
        /// </summary>
        public async Task<string> GetTableName(Domain.Entities.RefbookEntity refbook, string version, CancellationToken cancellationToken)
        {
            // Ranks versions by Major * 100000 + Minor, so 3.1 (300001) outranks 2.40 (200040).
            // The long multiplier keeps large majors from overflowing int.
            var lastRefbookVersion = await _context.RefbookVersions
                .Where(x => x.Refbook.Code == refbook.Code)
                .OrderByDescending(x => x.Major * 100000L + x.Minor)
                .FirstOrDefaultAsync();

            Domain.Entities.RefbookVersionEntity refbookVersion;

            if (!string.IsNullOrWhiteSpace(version) && version.ToLower() != "last")
            {
                // The version must read "major.minor", so "1.2" gives major 1 and minor 2. A part
                // that is not numeric throws FormatException, a string without a dot throws
                // IndexOutOfRangeException, and any part after the second is ignored.
                var major = int.Parse(version.Split('.')[0]);
                var minor = int.Parse(version.Split('.')[1]);

                refbookVersion = await _context.RefbookVersions
                    .Where(x => x.Refbook.Code == refbook.Code && x.Major == major && x.Minor == minor)
                    .OrderByDescending(x => x.Major)
                    .ThenByDescending(x => x.Minor)
                    .FirstOrDefaultAsync(cancellationToken);
            }
            else
            {
                refbookVersion = lastRefbookVersion;
                // Rebuilds the version text from the newest entity so that a versioned table name
                // can be formed from it, for example "2.40".
                version = $"{refbookVersion.Major}.{refbookVersion.Minor}";
            }

            if (refbookVersion == null)
                throw new Exception("Не найдена версия справочника");

            // For refbook "units" at version 1.2, this yields nsi."units__1.2" unless 1.2 is the
            // newest "mis" version, in which case it yields nsi.units. Quotes inside the version
            // are doubled so that they stay inside the quoted identifier.
            return refbookVersion.Id == lastRefbookVersion?.Id && refbook.RefbookType.Name == "mis" ?
                "nsi." + refbook.Code :
                $"nsi.\"{refbook.Code}__{version.Replace("\"", "\"\"")}\"";
        }

        /// <summary>
        /// Runs the given SELECT and turns each row into an item whose Extensions dictionary maps
        /// camelCased column names to values.
        /// </summary>
        public async Task<List<RefbookVersionDataItemView>> GetRefbookVersionDataItemViews(Domain.Entities.RefbookEntity refbook, string itemSql, CancellationToken cancellationToken)
        {
            using (var command = _context.Database.GetDbConnection().CreateCommand())
            {
                // Cancelling the token aborts the running command on the server.
                cancellationToken.Register(() =>
                {
                    command.Cancel();
                });
                command.CommandText = itemSql.ToString();
                command.CommandType = CommandType.Text;

                // A command created from the context's connection cannot run until that connection
                // is open.
                _context.Database.OpenConnection();

                using (var reader = command.ExecuteReader())
                {
                    // One counter is shared by all unnamed columns, so the first blank name
                    // becomes Column1 and the second becomes Column2.
                    var columnIndex = 1;

                    var columns = new List<string>();
                    for (var i = 0; i < reader.FieldCount; i++)
                    {
                        var fieldName = reader.GetName(i);

                        if (string.IsNullOrWhiteSpace(fieldName))
                            fieldName = $"Column{columnIndex++}";

                        // The "mis" and "sytadex" transforms start again from the raw reader name,
                        // so a ColumnN placeholder only survives for other refbook types.
                        if (refbook.RefbookType.Name == "mis")
                            fieldName = reader.GetName(i).Transform(refbook.Code);

                        if (refbook.RefbookType.Name == "sytadex")
                        {
                            // A "sytadex" refbook code ends with "_" plus one configured data
                            // source suffix. The suffix is stripped before the transform, so
                            // "units_ext" with suffix "ext" becomes "units". No matching source
                            // throws a DomainException with 400.
                            var dataSource = _nsiSytadexOptions.NsiSytadex.DataSources.FirstOrDefault(x => refbook.Code.EndsWith("_" + x.Suffix));
                            if (dataSource == null)
                                throw new DomainException($"Источник данных для справочника '{refbook.Code}' не найден", 400);

                            fieldName = reader.GetName(i).Transform(refbook.Code.Replace("_" +
                                dataSource.Suffix, String.Empty));
                        }

                        // A repeated name gets its column index appended. If "name" appears at
                        // index 0 and again at index 3, the second becomes "name3", which keeps
                        // the dictionary keys distinct.
                        columns.Add(columns.Contains(fieldName)
                            ? $"{fieldName}{i}"
                            : fieldName);
                    }

                    var list = new List<RefbookVersionDataItemView>();
                    while (reader.Read())
                    {
                        var item = new RefbookVersionDataItemView();

                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            // Database nulls are stored as null, not as DBNull, so they serialize
                            // as ordinary nulls.
                            var val = reader.GetValue(i);
                            ((IDictionary<string, object>)item.Extensions).Add(columns[i].ToCamelCase(),
                                val is DBNull ? null : val);
                        }

                        list.Add(item);
                    }

                    return list;
                }
            }
        }

        /// <summary>
        /// Builds an in-memory zip that holds one data file in the requested format. The version is
        /// parsed before any lookup, so it must already be in "major.minor" form.
        /// </summary>
        public async Task<RefbookVersionDataDownloadFullResponse> DownloadFullAsync(string refbookCode, string version, RefbookVersionDataDownloadFullRequest refbookVersionDataDownloadFullRequest, CancellationToken cancellationToken)
        {
            var major = int.Parse(version.Split('.')[0]);
            var minor = int.Parse(version.Split('.')[1]);

            var refbook = await _context.Refbooks.Include(x => x.RefbookType).FirstOrDefaultAsync(x => x.Code == refbookCode, cancellationToken);

            Domain.Entities.RefbookVersionEntity refbookVersion;

            if (!string.IsNullOrWhiteSpace(version))
            {
                refbookVersion = await _context.RefbookVersions
                    .Where(x => x.Refbook.Code == refbookCode && x.Major == major && x.Minor == minor)
                    .OrderByDescending(x => x.Major)
                    .ThenByDescending(x => x.Minor)
                    .FirstOrDefaultAsync(cancellationToken);
            }
            else
            {
                refbookVersion = await _context.RefbookVersions
                    .Where(x => x.Refbook.Code == refbookCode)
                    .OrderByDescending(x => x.Major)
                    .ThenByDescending(x => x.Minor)
                    .FirstOrDefaultAsync(cancellationToken);
            }

            // Finds the newest version regardless of the one requested. Only that version's table
            // can be the unversioned nsi.<code>.
            var lastRefbookVersion = await _context.RefbookVersions
                .Include(x => x.Fields)
                .Include(x => x.RefbookVersionMetas)
                .Where(x => x.Refbook.Code == refbookCode)
                .OrderByDescending(x => x.Major * 100000L + x.Minor)
                .FirstOrDefaultAsync(cancellationToken);

            if (refbookVersion == null) throw new Exception("Не найдена версия справочника");

            // For refbook "units" at version 1.2 the download is named "units__1.2.zip". The
            // MemoryStream holds the whole archive until the caller reads it.
            var response = new RefbookVersionDataDownloadFullResponse()
            {
                FileName = refbookCode + "__" + version + ".zip",
                File = new MemoryStream()
            };

            // As in GetTableName, only the latest version of a "mis" refbook reads nsi.<code>.
            var tableName = refbookVersion.Id == lastRefbookVersion.Id && refbook.RefbookType.Name == "mis" ?
                "nsi." + refbookCode :
                $"nsi.\"{refbookCode}__{version}\"";

            // EF Core maps a scalar SqlQueryRaw result from a column named Value and composes
            // FirstOrDefault around it, hence the alias. The name is passed as parameter {0}. The
            // latest "mis" version always counts as present, since it lives in nsi.<code> rather
            // than a versioned table.
            if (await _context.Database.SqlQueryRaw<bool>(
                @"
            select exists (
                select *
                from information_schema.tables 
                where
                    table_schema = 'nsi' and 
                    table_name = {0}
            ) as ""Value""", refbookCode + "__" + version).FirstOrDefaultAsync(cancellationToken) || refbookVersion.Id == lastRefbookVersion.Id && refbook.RefbookType.Name == "mis")
            {
                // Field metadata is loaded on its own because the requested version was fetched
                // without its Fields.
                refbookVersion.Fields = await _context.RefbookVersionFields.Where(x => x.RefbookVersionId == refbookVersion.Id).ToListAsync(cancellationToken);

                // Fields that name a foreign table are joined so that the export can carry the
                // referenced row's guid next to the local id.
                var foreignFields = refbookVersion.Fields.Where(x => !string.IsNullOrWhiteSpace(x.ForeignTableName)).Select(x => new
                {
                    FieldName = x.Name,
                    RefbookCode = x.ForeignTableName
                }).ToList();

                // A field unit_id pointing at units adds "tmp0.units_guid as unit_guid" to the
                // select list and "left join nsi.units as tmp0 on source_table.unit_id =
                // tmp0.units_id" to the joins. With no foreign fields, the query is a plain select
                // * from the table.
                var sql = $@"
            select
                source_table.* {(foreignFields.Count > 0 ? "," : string.Empty)}
                {string.Join(",", foreignFields.Select((x, i) => $"tmp{i}.{x.RefbookCode}_guid as {x.FieldName.Replace("_id", "_guid")}"))}
            from {tableName} as source_table
                {string.Join("\n", foreignFields.Select((x, i) =>
                $"left join nsi.{x.RefbookCode} as tmp{i} on source_table.{x.FieldName} = tmp{i}.{x.RefbookCode}_id"))}";

                // leaveOpen keeps the MemoryStream usable after the archive is disposed. Because
                // using declarations dispose in reverse order, the entry stream closes first and
                // the archive writes its central directory at the end of this block.
                using var archive = new ZipArchive(response.File, ZipArchiveMode.Create, true);

                // The entry name repeats the code and version and uses the format as its
                // extension, for example "units__1.2.csv".
                var fileName = $"{refbookCode}__{version}.{refbookVersionDataDownloadFullRequest.Type.ToString().ToLower()}";
                var entry = archive.CreateEntry(fileName);
                using var entryStream = entry.Open();

                using (var command = _context.Database.GetDbConnection().CreateCommand())
                {
                    cancellationToken.Register(() =>
                    {
                        command.Cancel();
                    });
                    command.CommandText = sql;
                    command.CommandType = System.Data.CommandType.Text;
                    // CommandTimeout is in seconds, so a full export may run for up to 50 minutes.
                    command.CommandTimeout = 3000;

                    await _context.Database.OpenConnectionAsync(cancellationToken);
                    using (var reader = await command.ExecuteReaderAsync(cancellationToken))
                    {
                        // Column names are computed once from the reader schema. Each writer then
                        // looks names up by ordinal, so the list must keep the reader's column
                        // order.
                        var columns = GetTableColumns(reader, refbookCode, refbook.RefbookType.Name);
                        
                        await WriteDataStreamingAsync(reader, 
                            columns, 
                            entryStream, 
                            refbookVersionDataDownloadFullRequest.Type, 
                            cancellationToken);
                    }
                }
            }
            else
            {
                // This branch runs when the versioned table is missing, and it still produces a
                // valid archive holding an empty file of the requested format.
                using var archive = new ZipArchive(response.File, ZipArchiveMode.Create, true);

                var fileName = $"{refbookCode}__{version}.{refbookVersionDataDownloadFullRequest.Type.ToString().ToLower()}";
                var entry = archive.CreateEntry(fileName);
                using var entryStream = entry.Open();

                refbookVersion.Fields = await _context.RefbookVersionFields.Where(x => x.RefbookVersionId == refbookVersion.Id).ToListAsync(cancellationToken);

                // With no reader available, the headers come from the version's field metadata
                // instead of the result set.
                await WriteEmptyDataAsync(entryStream, refbookVersion.Fields, refbookVersionDataDownloadFullRequest.Type, cancellationToken);
            }

            // Runs after the archive in either branch has been disposed, so the stream is
            // complete. Rewinding lets the caller read the zip from the start.
            response.File.Seek(0, SeekOrigin.Begin);

            return response;
        }

        /// <summary>
        /// Produces the output column names for the export, using the same placeholder and
        /// de-duplication rules as the list view but without camelCasing.
        /// </summary>
        private List<string> GetTableColumns(DbDataReader reader, string refbookCode, string refbookTypeName)
        {
            var columnIndex = 1;
            var columns = new List<string>();

            for (var i = 0; i < reader.FieldCount; i++)
            {
                var fieldName = reader.GetName(i);
                if (string.IsNullOrWhiteSpace(fieldName))
                    fieldName = $"Column{columnIndex++}";

                // Only "mis" names are transformed here. Other types, "sytadex" included, keep the
                // database names.
                if (refbookTypeName == "mis")
                    fieldName = TransformFieldName(fieldName, refbookCode);

                // Appends the ordinal to a repeated name, so a second "code" at index 5 becomes
                // "code5".
                columns.Add(columns.Contains(fieldName) ? $"{fieldName}{i}" : fieldName);
            }

            return columns;
        }

        private string TransformFieldName(string fieldName, string refbookCode)
        {
            return fieldName.Transform(refbookCode);
        }

        /// <summary>
        /// Sends the reader to the writer for the requested format. Any other enum value throws
        /// NotSupportedException before anything is written.
        /// </summary>
        private async Task WriteDataStreamingAsync(DbDataReader reader, List<string> columns, Stream outputStream,
            RefbookVersionDataDownloadTypeEnum type, CancellationToken cancellationToken)
        {
            switch (type)
            {
                case RefbookVersionDataDownloadTypeEnum.Json:
                    await WriteJsonStreamingAsync(reader, columns, outputStream, cancellationToken);
                    break;
                case RefbookVersionDataDownloadTypeEnum.Csv:
                    await WriteCsvStreamingAsync(reader, columns, outputStream, cancellationToken);
                    break;
                case RefbookVersionDataDownloadTypeEnum.Xml:
                    await WriteXmlStreamingAsync(reader, columns, outputStream, cancellationToken);
                    break;
                default:
                    throw new NotSupportedException($"Формат {type} не поддерживается");
            }
        }

        /// <summary>
        /// Streams the rows as one JSON array of objects keyed by the column names, so the whole
        /// result set is never held in memory.
        /// </summary>
        private async Task WriteJsonStreamingAsync(DbDataReader reader, List<string> columns, Stream outputStream, CancellationToken cancellationToken)
        {
            var options = new JsonSerializerOptions
            {
                Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull
            };

            using var writer = new Utf8JsonWriter(outputStream, new JsonWriterOptions
            {
                Indented = false,
                Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping
            });

            writer.WriteStartArray();

            long rowCount = 0;
            while (await reader.ReadAsync(cancellationToken))
            {
                writer.WriteStartObject();

                for (int i = 0; i < reader.FieldCount; i++)
                {
                    var fieldName = columns[i];
                    writer.WritePropertyName(fieldName);

                    // Null columns are written as explicit JSON nulls, so every object carries
                    // every column.
                    var isNull = await reader.IsDBNullAsync(i, cancellationToken);
                    if (isNull)
                    {
                        writer.WriteNullValue();
                        continue;
                    }

                    var value = reader.GetValue(i);

                    // Numbers and booleans keep their JSON types. Guids and date types become
                    // strings, and any other type falls back to its ToString text.
                    switch (value)
                    {
                        case Guid guid:
                            writer.WriteStringValue(guid.ToString());
                            break;
                        case DateTime dt:
                            // The "O" format is the round-trip ISO 8601 form, so full precision
                            // and the DateTime kind survive as text.
                            writer.WriteStringValue(dt.ToString("O"));
                            break;
                        case DateOnly date:
                            writer.WriteStringValue(date.ToString("O"));
                            break;
                        case DateTimeOffset dto:
                            writer.WriteStringValue(dto.ToString("O"));
                            break;
                        case int intVal:
                            writer.WriteNumberValue(intVal);
                            break;
                        case long longVal:
                            writer.WriteNumberValue(longVal);
                            break;
                        case double doubleVal:
                            writer.WriteNumberValue(doubleVal);
                            break;
                        case decimal decimalVal:
                            writer.WriteNumberValue(decimalVal);
                            break;
                        case bool boolVal:
                            writer.WriteBooleanValue(boolVal);
                            break;
                        case string stringVal:
                            writer.WriteStringValue(stringVal);
                            break;
                        default:
                            writer.WriteStringValue(value.ToString());
                            break;
                    }
                }

                writer.WriteEndObject();

                rowCount++;
                // Flushing every 5000 rows pushes buffered JSON into the zip entry, which keeps
                // the writer's buffer bounded.
                if (rowCount % 5000 == 0)
                {
                    await writer.FlushAsync(cancellationToken);
                }
            }

            writer.WriteEndArray();
            // The final flush writes the closing bracket and any rows left over since the last
            // multiple of 5000.
            await writer.FlushAsync(cancellationToken);
        }

        /// <summary>
        /// Streams the rows as semicolon-separated CSV under a header row built from the column
        /// names.
        /// </summary>
        private async Task WriteCsvStreamingAsync(DbDataReader reader, List<string> columns, Stream outputStream, CancellationToken cancellationToken)
        {
            // Invariant culture makes CsvHelper write decimals with a '.' separator whatever the
            // server's culture.
            var config = new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                HasHeaderRecord = true,
                Delimiter = ";",
                Encoding = Encoding.UTF8,
            };

            // leaveOpen keeps the zip entry stream open, and the CsvWriter owns this StreamWriter
            // and disposes it.
            using var streamWriter = new StreamWriter(outputStream, Encoding.UTF8, bufferSize: 8192, leaveOpen: true);
            await using var csvWriter = new CsvWriter(streamWriter, config, leaveOpen: false);

            // The header is written by hand from the computed column names, so it always matches
            // the data column order.
            foreach (var columnName in columns)
            {
                csvWriter.WriteField(columnName);
            }
            await csvWriter.NextRecordAsync();

            long rowCount = 0;
            while (await reader.ReadAsync(cancellationToken))
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    var isNull = await reader.IsDBNullAsync(i, cancellationToken);
                    if (isNull)
                    {
                        // A database null becomes an empty field, which cannot be told apart from
                        // an empty string.
                        csvWriter.WriteField(string.Empty);
                        continue;
                    }

                    var value = reader.GetValue(i);

                    if (value is Guid guid)
                    {
                        csvWriter.WriteField(guid.ToString());
                    }
                    else
                    {
                        // Values other than Guid go through CsvHelper's own conversion under the
                        // invariant configuration.
                        csvWriter.WriteField(value);
                    }
                }
                await csvWriter.NextRecordAsync();

                rowCount++;
                if (rowCount % 5000 == 0)
                {
                    // Every 5000 rows the buffered text is flushed into the zip entry, which
                    // bounds memory use on large tables.
                    await streamWriter.FlushAsync();
                }
            }

            // The final flush covers the last partial batch. Disposing csvWriter afterwards also
            // disposes the StreamWriter.
            await streamWriter.FlushAsync();
        }

        /// <summary>
        /// Streams the rows as XML with each row as an entry element and each column as a child
        /// element named after the column.
        /// </summary>
        private async Task WriteXmlStreamingAsync(
            DbDataReader reader, List<string> columns,
            Stream outputStream,
            CancellationToken cancellationToken)
        {
            // CloseOutput false leaves the zip entry stream for its own using to close. Async must
            // be set for the Async write methods to be allowed.
            var settings = new XmlWriterSettings
            {
                Async = true,
                Indent = true,
                Encoding = Encoding.UTF8,
                OmitXmlDeclaration = false,
                CloseOutput = false
            };

            await using var xmlWriter = XmlWriter.Create(outputStream, settings);
            await xmlWriter.WriteStartDocumentAsync();
            // The document shape is <book><entries><entry>...</entry></entries></book>, the same
            // shape that WriteEmptyDataAsync produces with no entries.
            await xmlWriter.WriteStartElementAsync(null, "book", null);
            await xmlWriter.WriteStartElementAsync(null, "entries", null);

            long rowCount = 0;

            while (await reader.ReadAsync(cancellationToken))
            {
                await xmlWriter.WriteStartElementAsync(null, "entry", null);

                for (var i = 0; i < reader.FieldCount; i++)
                {
                    var fieldName = columns[i];

                    // Column names are used directly as element names, so the renamed and
                    // de-duplicated names become the XML tag names.
                    await xmlWriter.WriteStartElementAsync(null, fieldName, null);

                    var isNull = await reader.IsDBNullAsync(i, cancellationToken);
                    // A null column is still written, as an empty element, so every entry lists
                    // every column.
                    if (!isNull)
                    {
                        var value = reader.GetValue(i);
                        switch (value)
                        {
                            case Guid guid:
                                await xmlWriter.WriteStringAsync(guid.ToString());
                                break;
                            case DateTime dt:
                                await xmlWriter.WriteStringAsync(dt.ToString("O"));
                                break;
                            case DateTimeOffset dto:
                                await xmlWriter.WriteStringAsync(dto.ToString("O"));
                                break;
                            default:
                                // Values that are not Guids or dates use ToString, so numeric
                                // formatting follows the current culture.
                                await xmlWriter.WriteStringAsync(value.ToString());
                                break;
                        }
                    }

                    await xmlWriter.WriteEndElementAsync();
                }

                await xmlWriter.WriteEndElementAsync();

                rowCount++;
                if (rowCount % 5000 == 0)
                {
                    // Flushing every 5000 entries moves buffered XML into the zip entry stream.
                    await xmlWriter.FlushAsync();
                }
            }

            // Closes entries and then book in that order. WriteEndDocumentAsync then closes
            // anything still open.
            await xmlWriter.WriteEndElementAsync();
            await xmlWriter.WriteEndElementAsync();
            await xmlWriter.WriteEndDocumentAsync();
            await xmlWriter.FlushAsync();
        }

        /// <summary>
        /// Writes a data file with no rows, in the same format as the streaming writers. Any type
        /// other than the three handled cases writes nothing, which leaves the zip entry empty.
        /// </summary>
        private async Task WriteEmptyDataAsync(
            Stream outputStream,
            List<Domain.Entities.RefbookVersionFieldEntity> fields,
            RefbookVersionDataDownloadTypeEnum type,
            CancellationToken cancellationToken)
        {
            var emptyList = new List<Dictionary<string, object>>();

            switch (type)
            {
                case RefbookVersionDataDownloadTypeEnum.Json:
                    // Serializing an empty list writes the two characters [].
                    await JsonSerializer.SerializeAsync(outputStream, emptyList, cancellationToken: cancellationToken);
                    break;

                case RefbookVersionDataDownloadTypeEnum.Csv:
                    // This writes only the header row, taking the field names from metadata in
                    // stored order, with the same semicolon delimiter as the streaming CSV.
                    using (var streamWriter = new StreamWriter(outputStream, Encoding.UTF8, leaveOpen: true))
                    using (var csv = new CsvWriter(streamWriter, new CsvConfiguration(CultureInfo.InvariantCulture) { HasHeaderRecord = true, Delimiter = ";" }, leaveOpen: false))
                    {
                        foreach (var field in fields)
                            csv.WriteField(field.Name);
                        await csv.NextRecordAsync();
                        await streamWriter.FlushAsync();
                    }
                    break;

                case RefbookVersionDataDownloadTypeEnum.Xml:
                    // XmlWriterSettings leaves CloseOutput false by default, so the entry stream
                    // stays open for the caller's using.
                    var settings = new XmlWriterSettings { Async = true, Indent = true, Encoding = Encoding.UTF8 };
                    using (var xmlWriter = XmlWriter.Create(outputStream, settings))
                    {
                        await xmlWriter.WriteStartDocumentAsync();
                        await xmlWriter.WriteStartElementAsync(null, "book", null);
                        await xmlWriter.WriteStartElementAsync(null, "entries", null);
                        await xmlWriter.WriteEndElementAsync();
                        await xmlWriter.WriteEndElementAsync();
                        await xmlWriter.WriteEndDocumentAsync();
                        await xmlWriter.FlushAsync();
                    }
                    break;
            }
        }
    }
}
