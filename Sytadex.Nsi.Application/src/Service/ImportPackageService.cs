/*
 * Imports reference-book packages into the PostgreSQL nsi schema from a zipped XML file, and
 * lists, deletes and queues such imports. An upload arrives in chunks through the file storage
 * service. QueueDownloadAsync checks the target path and the data source, saves a queue task
 * carrying the import settings, and starts it. DownloadAsync runs the import inside one database
 * transaction: it streams the XML, stages each known refbook's entries in a temp table, merges
 * them into nsi.<code> by guid, writes audit_log rows and saves the package record. After commit,
 * the audit rows written since the import began drive Kafka publication, queued protocol runs and
 * pruning of old versions.
 */
using AutoMapper;
using Sytadex.Mis.Core.Common.Exceptions;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Protocol.Values;
using Sytadex.Nsi.Application.Service.Kafka;
using Sytadex.Nsi.Application.Service.Protocol;
using Sytadex.Nsi.Application.Service.QueueTask;
using Sytadex.Nsi.Application.Service.Refbook;
using Sytadex.Nsi.Domain.Entities;
using QueueTaskTypeEnum = Sytadex.Nsi.Domain.Entities.QueueTaskTypeEnum;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.ImportPackage;
using Sytadex.Nsi.Dto.KafkaEvent;
using Sytadex.Nsi.Dto.QueueTask;
using Confluent.Kafka;
using Microsoft.EntityFrameworkCore;
using System.IO.Compression;
using System.Xml;
using System.Diagnostics;
using System.Text;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.EntityFrameworkCore.Storage;
using System.Text.RegularExpressions;
using Serilog;
using ILogger = Serilog.ILogger;

namespace Sytadex.Nsi.Application.Service;

/// <summary>
/// Paging and mapping come from ListService, which receives the mapper through the constructor.
/// Every method works on the single injected context, so raw SQL, temp tables and EF queries in one
/// import share its connection and open transaction.
/// </summary>
public class ImportPackageService : ListService
{
    private readonly NsiDbContext _context;
    /// <summary>
    /// Supplies NsiSytadex.DataSources. QueueDownloadAsync takes the name of the single configured
    /// source, and DownloadAsync looks that name up again to read its Suffix for the source
    /// metadata value.
    /// </summary>
    private readonly NsiApplicationInitOptions _nsiApplicationInitOptions;
    /// <summary>
    /// Stores uploaded chunks, and DownloadAsync removes the assembled package file from it when
    /// the import finishes, whether or not it succeeded.
    /// </summary>
    private readonly FileStorageService _fileStorageService;
    private readonly ILogger _logger;
    private readonly IKafkaEventService _kafkaEventService;
    private readonly ProtocolService _protocolService;
    private readonly QueueTaskService _queueTaskService;
    private readonly IKafkaProducer _kafkaProducer;
    /// <summary>
    /// The concrete type of this factory decides whether DownloadAsync publishes at all: publishing
    /// runs only when the instance is a KafkaEventFactoryService.
    /// </summary>
    private readonly IKafkaEventFactoryService _kafkaEventFactoryService;
    
    public ImportPackageService(
        NsiDbContext context,
        NsiApplicationInitOptions nsiApplicationInitOptions,
        IMapper mapper,
        FileStorageService fileStorageService,
        ILogger logger,
        IKafkaEventService kafkaEventService,
        ProtocolService protocolService, 
        QueueTaskService queueTaskService,
        IKafkaProducer kafkaProducer,
        IKafkaEventFactoryService kafkaEventFactoryService): base(mapper)
    {
        _context = context;
        _nsiApplicationInitOptions = nsiApplicationInitOptions;
        _fileStorageService = fileStorageService;
        _logger = logger;
        _kafkaEventService = kafkaEventService;
        _protocolService = protocolService;
        _queueTaskService = queueTaskService;
        _kafkaProducer = kafkaProducer;
        _kafkaEventFactoryService = kafkaEventFactoryService;
    }

    /// <summary>
    /// The group is included so the mapped view can read it. The Term filter is applied first, and
    /// the base class then pages and projects the result.
    /// </summary>
    public async Task<PageList<ImportPackageView>> ListViewAsync(
        ImportPackageRequest importPackageRequest, 
        CancellationToken cancellationToken)
    {
        var queryItems = FilterListQuery(
            _context.ImportPackages
                .Include(x => x.ImportPackageGroup)
                .AsQueryable()
            , importPackageRequest);
        return await PageListAsync<ImportPackageView, ImportPackageEntity>(queryItems, importPackageRequest, cancellationToken);
    }

    /// <summary>
    /// Only the chunk's index is passed on; how chunks are joined into the package file is left to
    /// FileStorageService.
    /// </summary>
    public async Task ChunkDownloadAsync(ImportPackageChunkDownloadRequest importPackageChunkDownloadRequest, CancellationToken cancellationToken)
    {
        await _fileStorageService.AddChunkFileAsync(importPackageChunkDownloadRequest.File, importPackageChunkDownloadRequest.ChunkIndex);
    }

    public async Task<Guid> QueueDownloadAsync(ImportPackageDownloadRequest importPackageDownloadRequest)
    {
        // The temp directory is normalised to end with exactly one separator, so the prefix test
        // compares whole directory names. For example, with temp "/tmp/", the name "../etc/x"
        // resolves to "/etc/x" and fails StartsWith. An absolute name such as "/var/x" also fails,
        // because Path.Combine returns it unchanged. An empty name or "." resolves to "/tmp/"
        // itself and is rejected by the length test.
        var tempDirectory = Path.TrimEndingDirectorySeparator(Path.GetFullPath(Path.GetTempPath())) + Path.DirectorySeparatorChar;
        var tempPath = Path.GetFullPath(Path.Combine(tempDirectory, importPackageDownloadRequest.FileName));
        if (!tempPath.StartsWith(tempDirectory, StringComparison.Ordinal) || tempPath.Length == tempDirectory.Length)
        {
            throw new DomainException($"Недопустимое имя файла '{importPackageDownloadRequest.FileName}'");
        }

        // More than one configured source is rejected here. With no sources, First() below throws
        // InvalidOperationException instead.
        var dataSources = _nsiApplicationInitOptions.NsiSytadex.DataSources.ToList();
        if (dataSources.Count > 1)
        {
            throw new DomainException($"Обнаружено несколько источников данных Орион НСИ. Нужно указать только один");
        }

        // The import flags, the resolved path and the source name are carried inside the task. The
        // import step therefore needs nothing from this request once the task runs.
        var context = new QueueTaskImportPackageDownloadContext(
            importPackageDownloadRequest.ValidatePreviousPackage,
            importPackageDownloadRequest.KafkaPublish,
            importPackageDownloadRequest.ExecuteRelatedProtocols,
            tempPath,
            dataSources.First().Name);

        // The task row is added and saved before RunAsync is called, and the Guid this method
        // returns is whatever RunAsync returns.
        var queueTask = QueueTaskEntity.New(
            QueueTaskTypeEnum.ImportPackageDownload,
            "Загрузка пакета справочников",
            context);
        await _context.QueueTasks.AddAsync(queueTask);
        await _context.SaveChangesAsync();
        return await _queueTaskService.RunAsync(queueTask);
    }
    
    /// <summary>
    /// An unknown id gives null from FirstOrDefaultAsync. EF Core's Remove throws when it is passed
    /// null, so the delete does not reach the database.
    /// </summary>
    public async Task DeleteAsync(int importPackageId, CancellationToken cancellationToken)
    {
        var importPackage = await _context.ImportPackages.FirstOrDefaultAsync(x => x.Id == importPackageId);
        _context.ImportPackages.Remove(importPackage);
        await _context.SaveChangesAsync(cancellationToken);
    }
    
    /// <summary>
    /// Builds the package record from the group, version and createDate elements, and imports each
    /// refbook child of refbooks that exists in the database. The post-commit steps then run only
    /// for the refbook codes imported here. Any exception inside the try block rolls back every
    /// refbook, and the package row with them.
    /// </summary>
    public async Task DownloadAsync(bool validatePreviousPackage, bool kafkaPublish, bool executeRelatedProtocols, string fileName, string dataSourceName, CancellationToken cancellationToken = default)
    {
        _logger.Information($"Начало импорта пакета '{fileName}'");

        // The start time comes from the database clock and is taken before the transaction begins.
        // The audit rows inserted later use current_timestamp, which in PostgreSQL is the start
        // time of their own transaction. Their ts_change is therefore at or after this value, and
        // the later filters "ts_change >= startTime" select exactly this run's changes.
        var startTime = await _context.Database
            .SqlQueryRaw<DateTimeOffset>("select current_timestamp AS \"Value\"")
            .FirstOrDefaultAsync();
        
        // A fresh GUID-named folder gives each run its own extraction directory, which the finally
        // block deletes.
        var tempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        
        var refbooksToPublish = new List<string>();

        // The timeout is in seconds, so 3000 gives each statement up to 50 minutes for large bulk
        // merges.
        _context.Database.SetCommandTimeout(3000);
        using var transaction = await _context.Database.BeginTransactionAsync(cancellationToken);
        try
        {
            // Directory.GetFiles searches only the top level, so an archive whose single XML sits
            // in a subfolder counts zero files and is rejected.
            ZipFile.ExtractToDirectory(fileName, tempPath);
            var files = Directory.GetFiles(tempPath, "*.xml");
            if (files.Length != 1)
            {
                throw new Exception("В переданном архиве должен быть только один xml файл");
            }

            // XmlReader moves forward only. Each case below therefore consumes exactly the nodes
            // it handles, so that the outer loop does not meet them again.
            using var reader = XmlReader.Create(files[0]);
            
            reader.MoveToContent();
            var importPackage = new ImportPackageEntity();
            // Only refbooks already present in the database are imported. Elements with any other
            // code are read past and skipped.
            var refbooks = await _context.Refbooks.Select(x => x.Code).Distinct().ToListAsync();
            
            // The name must match a configured source, because its Suffix is read while each
            // refbook's source metadata is written.
            var dataSourceOption = _nsiApplicationInitOptions.NsiSytadex.DataSources.FirstOrDefault(x => x.Name == dataSourceName);
            // Cancellation only stops reading here. ThrowIfCancellationRequested after the loop
            // then turns it into an exception, so a partly read package is rolled back instead of
            // committed.
            while (reader.Read() && !cancellationToken.IsCancellationRequested)
            {
                switch (reader.LocalName)
                {
                    // The first Read moves onto the text node that holds the name. The second Read
                    // consumes the closing group tag, which otherwise would match this case again
                    // and take the next node as a group name.
                    case "group":
                        var group = string.Empty;
                        reader.Read();
                        group = reader.Value;
                        // The group is found by name only. A missing group is created with this
                        // run's source name and is saved together with the package at the end.
                        importPackage.ImportPackageGroup = await _context.ImportPackageGroups.FirstOrDefaultAsync(x => x.Name == group);
                        if(importPackage.ImportPackageGroup == null)
                        {
                            importPackage.ImportPackageGroup = new ImportPackageGroupEntity
                            {
                                Name = group,
                                DataSourceName = dataSourceName
                            };
                        }
                        else
                        {
                            // Validation is attempted on both group and version because either
                            // element may come first. ValidatePreviousPackage does nothing until
                            // both a group and a positive version are known.
                            await ValidatePreviousPackage(validatePreviousPackage, importPackage);
                        }
                        reader.Read();
                        break;
                    
                    case "version":
                        reader.Read();
                        // A version that is not an integer makes int.Parse throw, which aborts and
                        // rolls back the whole import.
                        importPackage.Version = int.Parse(reader.Value);
                        await ValidatePreviousPackage(validatePreviousPackage, importPackage);
                        reader.Read();
                        break;

                    case "createDate":
                        reader.Read();
                        // The format has no offset, so the parsed value gets the local offset of
                        // the server.
                        importPackage.CreateDate = DateTimeOffset.ParseExact(reader.Value, "dd.MM.yyyy HH:mm:ss", CultureInfo.CurrentCulture);
                        reader.Read();
                        break;

                    case "refbooks" :
                        {
                            while (reader.Read())
                            {
                                // Closing tags of entries and fields are passed over. Only the
                                // closing refbooks tag ends this loop, after which the outer case
                                // breaks.
                                if (reader.NodeType == XmlNodeType.EndElement)
                                    if (reader.LocalName == "refbooks")
                                        break;
                                    else
                                        continue;

                                // A self-closing refbook element carries no entries, so nothing is
                                // staged for it.
                                if (reader.IsEmptyElement)
                                    continue;
                                
                                var stopwatch = new Stopwatch();
                                stopwatch.Start();
                                var refbookCode = reader.LocalName;

                                // An unknown code is skipped by reading up to its own closing tag,
                                // so that its entries are not taken as refbook elements.
                                if (!refbooks.Contains(refbookCode))
                                {
                                    _logger.Information($"Справочник с наименованием '{refbookCode}' отсутствует в БД и будет пропущен для загрузки");
                                    while (reader.Read())
                                    {
                                        if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == refbookCode)
                                            break;
                                    }
                                    continue;
                                }
                                _logger.Information($"Начало импорта справочника '{refbookCode}'");
                                // The code is recorded before its import runs. A failure rolls
                                // back everything and throws, so the post-commit steps see only
                                // codes from a committed import.
                                refbooksToPublish.Add(refbookCode);

                                // The attribute must look like "major.minor". For example, "2.15"
                                // gives major 2 and minor 15. A missing attribute, or one without
                                // a dot, throws and rolls back the import.
                                var refbookVersion = reader.GetAttribute("version");
                                var major = int.Parse(refbookVersion.Split(".")[0]);
                                var minor = int.Parse(refbookVersion.Split(".")[1]);
                                
                                // Quotes are doubled because the value is placed directly inside
                                // SQL string literals below.
                                var sourceFederalRefbook = reader.GetAttribute("sourceFederalRefbook")?.Replace("'", "''");
                                
                                // Versions are ranked by Major*100000+Minor, computed as long so
                                // the product cannot overflow int. For example, 3.7 ranks as
                                // 300007, above 2.99999 at 299999. The Major > 0 filter leaves out
                                // major-zero versions.
                                var lastRefbookVersion = await _context.RefbookVersions
                                    .Where(x => x.Refbook.Code == refbookCode && x.Major > 0)
                                    .OrderByDescending(x => x.Major * 100000L + x.Minor)
                                    .FirstOrDefaultAsync();
                                
                                // The statements that follow address the version with the same
                                // major and minor = Minor + 1. For example, they target 3.8 when
                                // the last version is 3.7.
                                await ExecuteSqlRawAsync(
                                    $"call nsi_service.prc_mis_refbook_minor_up('{refbookCode}', {lastRefbookVersion.Minor + 1});");

                                var typeRefbookSource = "Справочник источник";
                                // This is an upsert of the source metadata: the update returns the
                                // number of rows it changed, and 0 means no such entry exists, so
                                // it is inserted instead. The value combines code, source suffix
                                // and package version. For example, code "abc", suffix "X" and
                                // version "2.15" give "abc_X__2.15".
                                if (await ExecuteSqlRawAsync(
                                        $@"update nsi_service.refbook_version_meta as source_tab
set value = '{refbookCode}_{dataSourceOption.Suffix}__{major}.{minor}'
from nsi_service.refbook_version rv
	join nsi_service.refbook r on rv.refbook_id = r.refbook_id 
	join nsi_service.refbook_version_meta rvm on rvm.refbook_version_id = rv.refbook_version_id 
where r.code = '{refbookCode}'
    and source_tab.type = '{typeRefbookSource}'
	and major = {lastRefbookVersion.Major} and minor = {lastRefbookVersion.Minor + 1}
	and source_tab.refbook_version_meta_id  = rvm.refbook_version_meta_id;") == 0)
                                {
                                    await ExecuteSqlRawAsync($@"insert into nsi_service.refbook_version_meta(refbook_version_id, type, value)
values (
	(
		select rv.refbook_version_id 
		from nsi_service.refbook_version rv
			join nsi_service.refbook r on rv.refbook_id = r.refbook_id 
		where r.code = '{refbookCode}'
			and major = {lastRefbookVersion.Major} and minor = {lastRefbookVersion.Minor + 1}
	),
	'{typeRefbookSource}',
	'{refbookCode}_{dataSourceOption.Suffix}__{major}.{minor}'
);");
                                }
                                // The federal source entry is written only when the attribute is
                                // present and not blank, using the same update-then-insert
                                // pattern.
                                if (!string.IsNullOrWhiteSpace(sourceFederalRefbook))
                                {
                                    typeRefbookSource = "Федеральный справочник источник";
                                    if (await ExecuteSqlRawAsync(
                                            $@"update nsi_service.refbook_version_meta as source_tab
set value = '{sourceFederalRefbook}'
from nsi_service.refbook_version rv
	join nsi_service.refbook r on rv.refbook_id = r.refbook_id 
	join nsi_service.refbook_version_meta rvm on rvm.refbook_version_id = rv.refbook_version_id 
where r.code = '{refbookCode}'
    and source_tab.type = '{typeRefbookSource}'
	and major = {lastRefbookVersion.Major} and minor = {lastRefbookVersion.Minor + 1}
	and source_tab.refbook_version_meta_id  = rvm.refbook_version_meta_id;") == 0)
                                    {
                                        await ExecuteSqlRawAsync($@"insert into nsi_service.refbook_version_meta(refbook_version_id, type, value)
values (
	(
		select rv.refbook_version_id 
		from nsi_service.refbook_version rv
			join nsi_service.refbook r on rv.refbook_id = r.refbook_id 
		where r.code = '{refbookCode}'
			and major = {lastRefbookVersion.Major} and minor = {lastRefbookVersion.Minor + 1}
	),
	'{typeRefbookSource}',
	'{sourceFederalRefbook}'
);");
                                    }
                                } 
                                
                                // The fields come from the last version rather than the new Minor
                                // + 1 version, and are keyed by column name. Duplicate names would
                                // make ToDictionary throw.
                                var refbookVersionFields = (await _context.RefbookVersionFields
                                    .Where(x => x.RefbookVersionId == lastRefbookVersion.Id)
                                    .ToListAsync())
                                    .ToDictionary(x => x.Name, x => x);
                                
                                // The XML refers to other rows by guid, not by id. Each
                                // foreign-key column therefore gets a companion uuid column in the
                                // temp table, and its id is resolved later by joining on guid.
                                var attributeForeignKeys = refbookVersionFields.Values
                                    .Where(x => !string.IsNullOrWhiteSpace(x.ForeignTableName))
                                    .Select(x => new {
                                        StructTable = x.ForeignTableName,
                                        Name = x.Name
                                    })
                                    .ToList();
                                
                                // создание временной таблицы
                                var attributesScript = $@"
create temp table tmp_{refbookCode}
(
    {string.Join(",",
     refbookVersionFields.Select(x => $"{x.Value.Name} {x.Value.DataType}"))}
    {(attributeForeignKeys.Count > 0 ? "," : string.Empty)}
    {string.Join(",",
     attributeForeignKeys.Select((x,i) => $"{x.Name.Replace("_id", string.Empty)}_guid uuid"))}
)";
                                // The temp table has every field with its declared type, followed
                                // by one "<name without _id>_guid uuid" column per foreign key.
                                // For example, region_id adds region_guid. It is dropped after the
                                // merge, once this refbook is done.
                                _logger.Information($"Начало создания временной таблицы для вставки данных tmp_{refbookCode}");
                                await ExecuteSqlRawAsync(attributesScript);

                                // The insert header stays empty until the first entry has been
                                // read. Columns are collected only while it is empty, so the
                                // header lists the first entry's known fields in document order.
                                // Later entries must carry the same fields in the same order,
                                // because values are appended by position.
                                var insertToTmpScript = string.Empty;
                                var columnsTmp = new List<string>();
                                var stringBuilder = new StringBuilder();
                                stringBuilder.AppendLine(insertToTmpScript);
                                var countRecordsToInsert = 0;
                                var countInsertedRecords = 0;
                                while (reader.Read())
                                {
                                    if (reader.NodeType == XmlNodeType.EndElement)
                                        if (reader.LocalName == refbookCode)
                                            break;
                                        else
                                            continue;

                                    // Entries marked op="D" only help collect column names when
                                    // they come first. They add no row to the temp table, so this
                                    // import neither removes nor audits them.
                                    var op = reader.GetAttribute("op");
                                    if (op == "D")
                                    {
                                        while (reader.Read())
                                        {
                                            if (reader.NodeType == XmlNodeType.EndElement || reader.NodeType == XmlNodeType.Text)
                                                if (reader.LocalName == "entry")
                                                    break;
                                                else
                                                    continue;

                                            if (refbookVersionFields.Any(x => x.Value.Name == reader.LocalName) || attributeForeignKeys.Any(x => x.Name.Replace("_id", string.Empty) + "_guid" == reader.LocalName))
                                            {
                                                if (string.IsNullOrWhiteSpace(insertToTmpScript))
                                                {
                                                    columnsTmp.Add(reader.LocalName);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        countRecordsToInsert++;
                                        countInsertedRecords++;

                                        // Trace: the first entry makes the count 1. Entries 2 to
                                        // 499 are appended with a leading comma. The 500th entry
                                        // flushes the 499 buffered rows, then starts a new batch
                                        // with the header and its own row, with the count reset to
                                        // 1. Each full flush therefore sends 499 rows.
                                        if (countRecordsToInsert >= 500)
                                        {
                                            // Braces are doubled, the same escaping the protocol
                                            // query applies with its quadruple braces, so the raw
                                            // SQL call does not read data braces as format
                                            // placeholders.
                                            var sqlInsert = stringBuilder.Replace("{", "{{").Replace("}", "}}").ToString();
                                            _logger.Information($"Добавленое в tmp_{refbookCode} {countInsertedRecords} записей");
                                            await ExecuteSqlRawAsync(sqlInsert);
                                            stringBuilder = new StringBuilder();
                                            stringBuilder.AppendLine(insertToTmpScript);
                                            countRecordsToInsert = 1;
                                        }
                                        else
                                        {
                                            if (countRecordsToInsert > 1)
                                            {
                                                stringBuilder.Append(",");
                                            }
                                        }
                                        stringBuilder.Append("\n(");
                                        var hasPreviousField = false;
                                        while (reader.Read())
                                        {
                                            if (reader.NodeType == XmlNodeType.EndElement || op == "D")
                                                if (reader.LocalName == "entry")
                                                    break;
                                                else
                                                    continue;

                                            var fieldName = reader.LocalName;
                                            // For a non-empty element, Read steps onto its text so
                                            // that Value below holds the content. A self-closing
                                            // element stays put and yields an empty value.
                                            if (!reader.IsEmptyElement)
                                            {
                                                reader.Read();
                                            }
                                            
                                            // Elements that are neither known columns nor
                                            // foreign-key guid columns are ignored, and add
                                            // neither a value nor a column.
                                            if (refbookVersionFields.Any(x => x.Value.Name == fieldName) || attributeForeignKeys.Any(x => x.Name.Replace("_id", string.Empty) + "_guid" == fieldName))
                                            {
                                                if (hasPreviousField)
                                                {
                                                    stringBuilder.Append(",");
                                                }
                                                else
                                                {
                                                    // A comma is written before every known field except
                                                    // the first, so each row becomes a correctly
                                                    // separated tuple.
                                                    hasPreviousField = op != "D";
                                                }

                                                if (string.IsNullOrWhiteSpace(insertToTmpScript))
                                                {
                                                    columnsTmp.Add(fieldName);
                                                }

                                                var fieldValue = reader.Value;
                                                string typeField;
                                                RefbookVersionFieldEntity field;
                                                // A name not found in the dictionary passed the
                                                // check above only as a foreign-key guid column, so
                                                // it is treated as uuid.
                                                if (refbookVersionFields.TryGetValue(fieldName, out field))
                                                {
                                                    typeField = field.DataType;                                                                   
                                                }
                                                else
                                                {
                                                    // предполагаем, что это поле ..._guid
                                                    typeField = "uuid";
                                                }

                                                if (!string.IsNullOrWhiteSpace(fieldValue))
                                                {
                                                    fieldValue = fieldValue.Replace("'", "''");
                                                    // Every value is written as a quoted literal, and
                                                    // PostgreSQL converts it to the temp column's type
                                                    // on insert. Date and timestamptz text instead goes
                                                    // through to_date or to_timestamp with day-first
                                                    // patterns matching the XML.
                                                    switch (typeField)
                                                    {
                                                        case "date":
                                                            stringBuilder.Append($"to_date('{fieldValue}','DD.MM.YYYY')"); 
                                                            break;
                                                        case "timestamptz":
                                                            stringBuilder.Append($"to_timestamp('{fieldValue}','DD.MM.YYYY HH24:MI:SS')"); 
                                                            break;
                                                        case "text":
                                                        case "uuid":
                                                        case "character varying":
                                                            stringBuilder.Append($"'{fieldValue}'"); 
                                                            break;
                                                        case "decimal":
                                                        case "boolean":
                                                            stringBuilder.Append($"'{fieldValue}'"); 
                                                            break;
                                                        case "numeric":
                                                        case "integer":
                                                        case "bigint":
                                                            stringBuilder.Append($"'{fieldValue}'"); 
                                                            break;
                                                    }
                                                }
                                                else
                                                {
                                                    // An empty value for a required text, character
                                                    // varying or uuid column becomes an empty string.
                                                    // The continue moves on to the next node, so that
                                                    // null is not appended as well. Every other empty
                                                    // value, including guid companion columns, becomes
                                                    // null.
                                                    if (field != null)
                                                    {
                                                        if (field.DataType == "text" || field.DataType == "character varying" || field.DataType == "uuid")
                                                        {
                                                            if (field.IsRequired)
                                                            {
                                                                stringBuilder.Append("''");
                                                                continue;
                                                            }
                                                        }
                                                    }
                                                    stringBuilder.Append("null");
                                                }
                                            }

                                        }
                                        stringBuilder.Append(")");
                                    }

                                    // After the first entry the header is built, and the row
                                    // already in the buffer is moved under it. For example,
                                    // first-entry columns code_guid and name give "insert into
                                    // tmp_<code>(code_guid,name) values" followed by that row.
                                    if (string.IsNullOrWhiteSpace(insertToTmpScript))
                                    {
                                        insertToTmpScript = $"insert into tmp_{refbookCode}({string.Join(",", columnsTmp)}) values";
                                        var values = stringBuilder.ToString();
                                        stringBuilder = new StringBuilder();
                                        stringBuilder.AppendLine(insertToTmpScript);
                                        stringBuilder.AppendLine(values);
                                    }
                                }
                                var sqlInsertTmp = stringBuilder.Replace("{", "{{").Replace("}", "}}").ToString();

                                // The final partial batch is sent only when the buffer holds more
                                // than the header and at least one row was counted since the last
                                // flush.
                                if (sqlInsertTmp.Length > insertToTmpScript.Length && countRecordsToInsert > 0)
                                {
                                    try
                                    {
                                        _logger.Information($"Добавленое в tmp_{refbookCode} {countInsertedRecords} записей");
                                        await ExecuteSqlRawAsync(sqlInsertTmp);
                                    }
                                    catch (Exception e)
                                    {
                                        throw e;
                                    }
                                }

                                // The <code>_id key is left out of the insert column list so the
                                // database assigns it. The update also leaves out <code>_guid,
                                // because rows are matched on it.
                                var fieldsWithoutId = refbookVersionFields
                                    .Where(x => x.Value.Name != $"{refbookCode}_id")
                                    .ToList();

                                var fieldsWithoutIdAndGuid = refbookVersionFields
                                    .Where(x => x.Value.Name != $"{refbookCode}_id" && x.Value.Name != $"{refbookCode}_guid")
                                    .ToList();

                                _logger.Information($"Добавление и обновление записей в {refbookCode}");

                                // The table's row trigger is switched off for the bulk merge and
                                // switched back on after it. The audit_log rows for this merge are
                                // written by the scripts below. Because it runs inside the
                                // transaction, a failure rolls the trigger change back too.
                                await ExecuteSqlRawAsync($@"alter table nsi.{refbookCode} disable trigger trg${refbookCode}$a$ins$upd$del;");

                                // Collects the id and action ('U' or 'I') of each row the merge
                                // touches, so the audit insert can pick those rows up afterwards.
                                await ExecuteSqlRawAsync(
                                    $@"
create temp table tmp_{refbookCode}_id (
	{refbookCode}_id int,
    action text
);");
                                // Rows are matched on guid. Each foreign-key column is set from
                                // alias tmp_i, where i is its position in the same list that
                                // builds both the set clause and the joins, so the two stay
                                // aligned. For example, parent_id pointing at region at position 2
                                // gives "parent_id = tmp_2.region_id" joined on parent_guid. An
                                // unknown guid leaves the column null.
                                await ExecuteSqlRawAsync($@"
WITH rows AS (
    update nsi.{refbookCode}
    set
    {string.Join(",", fieldsWithoutIdAndGuid.Select((x,i) => string.IsNullOrWhiteSpace(x.Value.ForeignTableName) ? $"{x.Value.Name} = source_table.{x.Value.Name}" : $"{x.Value.Name} = tmp_{i}.{x.Value.ForeignTableName}_id"))}
    from tmp_{refbookCode} as source_table
    {string.Join("\n", fieldsWithoutIdAndGuid.Select((x,i) =>  string.IsNullOrWhiteSpace(x.Value.ForeignTableName) ? string.Empty : $"left join nsi.{x.Value.ForeignTableName} tmp_{i} on source_table.{x.Value.Name.Replace("_id", "_guid" )} = tmp_{i}.{x.Value.ForeignTableName}_guid").Where(x => !string.IsNullOrWhiteSpace(x)))}
    where {refbookCode}.{refbookCode}_guid = source_table.{refbookCode}_guid
	returning {refbookCode}.{refbookCode}_id
)
insert into tmp_{refbookCode}_id({refbookCode}_id, action)
select {refbookCode}_id, 'U' from rows;");
                            
                                // When no foreign key points back at the same table, one set-based
                                // insert is enough. A self-referencing table needs parents
                                // inserted before children, which the cursor script below handles.
                                if (!attributeForeignKeys.Any(x => x.StructTable == refbookCode))
                                {
                                    // The update runs first, so this anti-join on guid inserts
                                    // only new rows and each touched row is logged once. Every
                                    // collected row, updated or inserted, then gets an audit_log
                                    // entry stamped with version Major.Minor+1, its new data as
                                    // JSON and is_published false.
                                    await ExecuteSqlRawAsync($@"
WITH rows AS (
	insert into nsi.{refbookCode}({string.Join(",", fieldsWithoutId.Select(x => x.Value.Name))})
    select
    {string.Join(",", fieldsWithoutId.Select((x,i) => string.IsNullOrWhiteSpace(x.Value.ForeignTableName) ? $"source_table.{x.Value.Name}" : $"tmp_{i}.{x.Value.ForeignTableName}_id"))}
    from tmp_{refbookCode} as source_table
    {string.Join("\n", fieldsWithoutId.Select((x,i) =>  string.IsNullOrWhiteSpace(x.Value.ForeignTableName) ? string.Empty : $"left join nsi.{x.Value.ForeignTableName} tmp_{i} on source_table.{x.Value.Name.Replace("_id", "_guid" )} = tmp_{i}.{x.Value.ForeignTableName}_guid").Where(x => !string.IsNullOrWhiteSpace(x)))}
        left join nsi.{refbookCode} on source_table.{refbookCode}_guid = {refbookCode}.{refbookCode}_guid
    where {refbookCode}.{refbookCode}_id is null
	returning {refbookCode}.{refbookCode}_id
)
insert into tmp_{refbookCode}_id({refbookCode}_id, action)
select {refbookCode}_id, 'I' from rows;

insert into nsi_service.audit_log(schema_name, table_name, table_pk, user_name, ts_change, action, version, original_data, new_data, is_published)
select 
	'nsi',
	'{refbookCode}',
	{refbookCode}.{refbookCode}_id,
	'',
    current_timestamp,
	tmp_{refbookCode}_id.action,
	'{lastRefbookVersion.Major}.{lastRefbookVersion.Minor + 1}',
	null,
	to_json({refbookCode}.*),
	false
from tmp_{refbookCode}_id
	join nsi.{refbookCode} on tmp_{refbookCode}_id.{refbookCode}_id = {refbookCode}.{refbookCode}_id;");
                                }
                                else
                                {
                                    // The lowest-Id self-referencing field, for example parent_id
                                    // with companion parent_guid, defines the hierarchy. All
                                    // self-referencing fields are filled by guid lookups against
                                    // the target table, and the remaining fields come from the
                                    // temp table and the foreign-table joins.
                                    var fkSingle = refbookVersionFields
                                        .OrderBy(x => x.Value.Id)
                                        .FirstOrDefault(x => x.Value.ForeignTableName == refbookCode);
                                    var nameField = fkSingle.Value.Name;
                                    var guidName = nameField.Replace("_id", "_guid");
                                    var fields = refbookVersionFields
                                        .OrderBy(x => x.Value.Id)
                                        .Where(x => x.Value.ForeignTableName == refbookCode)
                                        .ToList();
                                    var fieldsWithoutForeign = refbookVersionFields
                                        .OrderBy(x => x.Value.Id)
                                        .Where(x => x.Value.ForeignTableName != refbookCode)
                                        .ToList();
                                    var fieldsWithoutForeignAndNotId = fieldsWithoutForeign.Where(x => x.Value.Name != $"{refbookCode}_id").ToList();

                                    // The recursive query starts from temp rows whose parent id is
                                    // null or equal to their own id, at level 0. Each child is
                                    // joined to its parent by guid one level deeper. Ordering by
                                    // level inserts parents first, so a child's parent id can be
                                    // looked up by guid. For example, A at level 0 is inserted
                                    // before its child B at level 1. Guids already in the table
                                    // are excluded, and rows whose chain reaches no root are not
                                    // selected.
                                    var scriptWithNestedSet = $@"
do $$
DECLARE
    entry_cursor CURSOR for
    	WITH RECURSIVE t AS (	
		    SELECT t.{refbookCode}_guid
		         , case when t.{nameField} != t.{refbookCode}_id then t.{guidName} else null end
		         , 0::int AS lvl
		    FROM  tmp_{refbookCode} t
		    where t.{nameField} is null or t.{nameField} = t.{refbookCode}_id
		
		    UNION all
		    
		    SELECT t2.{refbookCode}_guid
		    	 , t2.{guidName}
		         , t.lvl + 1
		    FROM   tmp_{refbookCode} t2
		    JOIN   t ON t2.{guidName} = t.{refbookCode}_guid and t2.{nameField} != t2.{refbookCode}_id
		    )
		select 
            {string.Join(",", fieldsWithoutForeign.Select((x,i) => string.IsNullOrWhiteSpace(x.Value.ForeignTableName) ? $"source_table.{x.Value.Name}" : $"tmp_{i}.{x.Value.ForeignTableName}_id as {x.Value.Name}"))},
            {string.Join(",", fields.Select((x,i) => $"source_table.{x.Value.Name.Replace("_id", "_guid")}"))}
		FROM   t
			join tmp_{refbookCode} as source_table on t.{refbookCode}_guid = source_table.{refbookCode}_guid
            
            {string.Join("\n", fieldsWithoutForeign.Select((x,i) =>  string.IsNullOrWhiteSpace(x.Value.ForeignTableName) ? string.Empty : $"left join nsi.{x.Value.ForeignTableName} tmp_{i} on source_table.{x.Value.Name.Replace("_id", "_guid" )} = tmp_{i}.{x.Value.ForeignTableName}_guid").Where(x => !string.IsNullOrWhiteSpace(x)))}
        where source_table.{refbookCode}_guid not in (select {refbookCode}_guid from nsi.{refbookCode})
		order by t.lvl;
    entry_record RECORD;
BEGIN
    -- Open cursor
    OPEN entry_cursor;
    -- Fetch rows and return
    LOOP
        FETCH NEXT FROM entry_cursor INTO entry_record;
        EXIT WHEN NOT FOUND;
      
        WITH rows AS (
        insert into nsi.{refbookCode}({string.Join(",", fieldsWithoutForeignAndNotId.Select(x => x.Value.Name))}, {string.Join(",", fields.Select(x => x.Value.Name))})
        values(
            {string.Join(",", fieldsWithoutForeignAndNotId.Select((x, i) => $"entry_record.{x.Value.Name}"))}
            ,
            {string.Join(",", fields.Select(x => $"(select {refbookCode}_id from nsi.{refbookCode} where {refbookCode}_guid = entry_record.{x.Value.Name.Replace("_id", "_guid")})"))}
        )
        returning {refbookCode}_id
        )
        insert into tmp_{refbookCode}_id({refbookCode}_id, action)
        select {refbookCode}_id, 'I' from rows;
    END LOOP;
    -- Close cursor
    CLOSE entry_cursor;
END;
$$;
";
                                    await ExecuteSqlRawAsync(scriptWithNestedSet);

                                    // This branch writes its audit rows as a separate statement,
                                    // with the same columns and version as the set-based branch.
                                    await ExecuteSqlRawAsync($@"
insert into nsi_service.audit_log(schema_name, table_name, table_pk, user_name, ts_change, action, version, original_data, new_data, is_published)
select 
	'nsi',
	'{refbookCode}',
	{refbookCode}.{refbookCode}_id,
	'',
    current_timestamp,
	tmp_{refbookCode}_id.action,
	'{lastRefbookVersion.Major}.{lastRefbookVersion.Minor + 1}',
	null,
	to_json({refbookCode}.*),
	false
from tmp_{refbookCode}_id
	join nsi.{refbookCode} on tmp_{refbookCode}_id.{refbookCode}_id = {refbookCode}.{refbookCode}_id;");
                                }
                                
                                await ExecuteSqlRawAsync($@"alter table nsi.{refbookCode} enable trigger trg${refbookCode}$a$ins$upd$del;");

                                // Dropping the staging table lets the next refbook create its own
                                // temp table without leftovers from this one.
                                await ExecuteSqlRawAsync($"drop table tmp_{refbookCode}");

                                stopwatch.Stop();
                                _logger.Information($"Окончание импорта справочника '{refbookCode}'. Время {stopwatch.ElapsedMilliseconds} мс");
                            }
                        }
                        break;
                }
            }
            cancellationToken.ThrowIfCancellationRequested();
            // The load time uses the application clock, unlike startTime, which comes from the
            // database.
            importPackage.LoadDate = DateTimeOffset.Now;
            await _context.ImportPackages.AddAsync(importPackage);
            // The package record is saved inside the same transaction, so it exists only if every
            // refbook merge succeeded.
            await _context.SaveChangesAsync();
            
            transaction.Commit();
        }
        catch (Exception exception)
        {
            // Clearing the tracker discards unsaved entities such as a new group, so a later
            // SaveChanges on this shared context does not write them.
            _context.ChangeTracker.Clear();
            transaction.Rollback();
            throw;
        }
        finally
        {
            // Clean-up runs on success and on failure: both the extraction folder and the uploaded
            // package file are removed.
            if (Directory.Exists(tempPath))
            {
                Directory.Delete(tempPath, true);
            }
            _fileStorageService.RemoveFile(fileName);
        }

        // Everything below runs after commit. A failure here no longer undoes the import, and
        // PublishToKafka logs its own errors instead of throwing.
        if (refbooksToPublish.Count > 0)
        {
            if(kafkaPublish && _kafkaEventFactoryService is KafkaEventFactoryService)
            {
                foreach (var refbook in refbooksToPublish)
                {
                    _logger.Information($"Публикация справочника '{refbook}'");
                    await PublishToKafka(refbook, startTime);
                }   
            }

            if (executeRelatedProtocols)
            {
                _logger.Information($"Начало выполнения связанных протоколов");
                foreach (var refbook in refbooksToPublish)
                {
                    // This lookup has no Major > 0 filter, unlike the one used during import, so
                    // the newest version of any major supplies the field list.
                    var lastRefbookVersion = await _context.RefbookVersions
                        .Where(x => x.Refbook.Code == refbook)
                        .OrderByDescending(x => x.Major * 100000L + x.Minor)
                        .FirstOrDefaultAsync();

                    var refbookVersionFields = (await _context.RefbookVersionFields
                            .Where(x => x.RefbookVersionId == lastRefbookVersion.Id)
                            .ToListAsync())
                        .Select(x => new ProtocolValueContextBase.RefbookVersionField()
                        {
                            Name = x.Name,
                            DataType = x.DataType
                        });
                    
                    // Selects protocols whose RunEvents JSON contains objects of type
                    // ImportPackageProtocolRunEvent, this RefbookCode and Disabled false. The
                    // quadruple braces become doubled braces after C# interpolation.
                    var protocols = await _context.Protocols
                        .FromSqlRaw(
                            $@"
select *
from nsi_service.protocol
where data->'RunEvents'@>'[{{{{""!t"":""ImportPackageProtocolRunEvent""}}}}, {{{{""RefbookCode"":""{refbook}""}}}}, {{{{""Disabled"": false}}}}]'")
                        .Select(x => new { x.Id, x.Name })
                        .ToListAsync(cancellationToken);

                    if (protocols.Count == 0)
                    {
                        continue;
                    }
                    _logger.Information($"Для справочника '{refbook}' найдено {protocols.Count} протоколов");

                    // The start time is formatted with microseconds and offset, so the comparison
                    // keeps full precision against ts_change.
                    var query = $@"
select count(*) 
from nsi_service.audit_log
	where table_name = '{refbook}'
		and ts_change >= to_timestamp('{startTime.ToString("dd.MM.yyyy HH:mm:ss.ffffff zzz")}', 'DD.MM.YYYY HH24:MI:SS.US TZH:TZM')::timestamptz";
                
                    var totalCountRecords = _context.RawSqlQuery(query, x => x.GetInt32(0))
                        .FirstOrDefault();

                    if (totalCountRecords == 0)
                    {
                        _logger.Information($"Для справочника '{refbook}' нет записей для передачи в протокол. '{query}'");
                    }

                    // Audit rows are read in pages of 5000, ordered by time and id so that offsets
                    // stay stable. For example, 12000 rows give offsets 0, 5000 and 10000, with
                    // 2000 rows on the last page.
                    var chunkRecordSize = 5000;
                    var i = 1;
                    while ((i-1) * chunkRecordSize < totalCountRecords)
                    {
                        var auditLogs =  await _context.AuditLogs.FromSqlRaw(
                                $@"
select * 
from (
    select * 
    from nsi_service.audit_log
	    where table_name = '{refbook}'
		    and ts_change >= to_timestamp('{startTime.ToString("dd.MM.yyyy HH:mm:ss.ffffff zzz")}', 'DD.MM.YYYY HH24:MI:SS.US TZH:TZM')::timestamptz
) tmp
order by ts_change desc, audit_log_id
limit {chunkRecordSize} offset {(i-1) * chunkRecordSize}")
                            .ToListAsync(cancellationToken);

                        // Inserts and updates pass their new_data, while action "D" passes
                        // original_data.
                        var records = auditLogs.Select(x => new JsonChangeRecordsProtocolValueContext.Record()
                            {
                                Action = x.Action,
                                Data = JsonNode.Parse(x.Action != "D" ? x.NewData : x.OriginalData)
                            })
                            .ToList();
                        
                        // Each matching protocol gets one queued run per page, with the page
                        // passed as "<refbook>_changes". For example, 12000 rows and 2 protocols
                        // queue 6 runs.
                        foreach (var protocol in protocols)
                        {
                            _logger.Information($"Создание задачи на выполнения протокола '{protocol.Name}' по справочнику '{refbook}'");
                            var arguments = new Dictionary<string, ProtocolValueContextBase>()
                            {
                                {
                                    $"{refbook}_changes",
                                    new JsonChangeRecordsProtocolValueContext(records, refbookVersionFields)
                                }
                            };
                            var files = new Dictionary<string, FormFileOpenReadStream>();
                            await _protocolService.QueueExecuteAsync(protocol.Id, arguments, files, null);
                        }
                        i++;
                    }
                }
            }

            // Each imported refbook's newest version with Major > 0 is handed to RemoveOldVersions
            // together with its refbook, so it can prune older versions against the refbook's
            // limit.
            foreach (var refbook in refbooksToPublish)
            {
                _logger.Information($"Проверка настройки на лимит версий справочника '{refbook}' и удаление прошлых версий при переполнении");
                var refbookVersion = await _context.RefbookVersions
                    .Include(x => x.Refbook)
                    .Where(x => x.Refbook.Code == refbook && x.Major > 0)
                    .OrderByDescending(x => x.Major * 100000L + x.Minor)
                    .FirstOrDefaultAsync();
                
                await RefbookVersionService
                    .RemoveOldVersions(_context, refbookVersion.Refbook, refbookVersion.Id, cancellationToken);
                
                _logger.Information($"Окончание проверки и удаления превышающих лимит прошлых версий справочника '{refbook}'");
            }
        }
    }
    
    /// <summary>
    /// Reuses the paged audit_log query from the protocol step. Each page becomes Kafka events
    /// built against the newest version's fields and metadata, and foreign-key ids are enriched
    /// with guids before producing.
    /// </summary>
    private async Task PublishToKafka(string refbookCode, DateTimeOffset startTime)
    {
        try
        {
            _logger.Information($"Начало публикации в Kafka записей справочника '{refbookCode}'");
            var query = $@"
select count(*) 
from nsi_service.audit_log
	where table_name = '{refbookCode}'
		and ts_change >= to_timestamp('{startTime.ToString("dd.MM.yyyy HH:mm:ss.ffffff zzz")}', 'DD.MM.YYYY HH24:MI:SS.US TZH:TZM')::timestamptz";
                
            var totalCountRecords = _context.RawSqlQuery(query, x => x.GetInt32(0))
                .FirstOrDefault();

            if (totalCountRecords == 0)
            {
                _logger.Information($"Для справочника '{refbookCode}' нет записей для публикации в Кафку. '{query}'");
            }

            var chunkRecordSize = 5000;
            var i = 1;
            while ((i-1) * chunkRecordSize < totalCountRecords)
            {
                var auditLogs = await _context.AuditLogs.FromSqlRaw(
                        $@"
select * 
from (
    select * 
    from nsi_service.audit_log
	    where table_name = '{refbookCode}'
		    and ts_change >= to_timestamp('{startTime.ToString("dd.MM.yyyy HH:mm:ss.ffffff zzz")}', 'DD.MM.YYYY HH24:MI:SS.US TZH:TZM')::timestamptz
) tmp
order by ts_change desc, audit_log_id
limit {chunkRecordSize} offset {(i-1) * chunkRecordSize}")
                    .ToListAsync();

                var lastRefbookVersion = _context.RefbookVersions
                    .Include(x => x.Fields)
                    .Include(x => x.RefbookVersionMetas)
                    .Where(x => x.Refbook.Code == refbookCode)
                    .OrderByDescending(x => x.Major * 100000L + x.Minor)
                    .FirstOrDefault();
                
                // This is a deferred query, so each pass over it calls CreateByAuditLog again. The
                // guid properties are added in the final loop, on the same event objects that are
                // produced.
                var kafkaEvents = auditLogs
                    .Select(x => _kafkaEventFactoryService.CreateByAuditLog(x, lastRefbookVersion));

                using (var producer = _kafkaProducer.GetProducer())
                {
                    // For each foreign-key field, one query per page maps the ids in the events to
                    // guids of the referenced table, keyed by the field's camel-cased name. Fields
                    // with no ids in this page get no entry.
                    var fieldsForeignKeys = new Dictionary<string, Dictionary<int, Guid>>();
                    foreach (var field in lastRefbookVersion.Fields.Where(x => !string.IsNullOrWhiteSpace(x.ForeignTableName)))
                    {
                        var structIds = kafkaEvents.Select(x => (x.EventData as JsonObject)[field.Name.ToCamelCase()]?.GetValue<int>()).Where(x => x.HasValue).ToList();
                        if (structIds.Count > 0)
                        {
                            fieldsForeignKeys.Add(field.Name.ToCamelCase(), _context.RawSqlQuery(
                                    $@"
select distinct {field.ForeignTableName}_id, {field.ForeignTableName}_guid
from nsi.{field.ForeignTableName} 
where {field.ForeignTableName}_id in ({string.Join(",", structIds)})"
                                    , r => new { Id = r.GetInt32(0), Guid = r.GetGuid(1) }) 
                                .ToDictionary(x => x.Id, x => x.Guid));
                        }
                    }

                    foreach (var kafkaEvent in kafkaEvents)
                    {
                        var jsonObject = kafkaEvent.EventData as JsonObject;
                        foreach (var field in lastRefbookVersion.Fields.Where(x => !string.IsNullOrWhiteSpace(x.ForeignTableName)))
                        {
                            if (jsonObject[field.Name.ToCamelCase()] != null)
                            {
                                Dictionary<int, Guid> foreignKeys;
                                if (fieldsForeignKeys.TryGetValue(field.Name.ToCamelCase(), out foreignKeys))
                                {
                                    Guid guid;
                                    if (foreignKeys.TryGetValue(jsonObject[field.Name.ToCamelCase()].GetValue<int>(),
                                            out guid))
                                    {
                                        // Only a trailing "_id" is replaced. A field region_id
                                        // whose id was found gets an extra property named by the
                                        // camel-cased "region_guid".
                                        jsonObject.Add(Regex.Replace(field.Name, "_id$", "_guid").ToCamelCase(), guid);
                                    }
                                }
                            }
                        }
                        _kafkaProducer.ProduceEntity(producer, $"nsi.{refbookCode}", kafkaEvent);
                    }
                    // Flush waits for queued messages to be delivered before the producer is
                    // disposed at the end of the using block.
                    producer.Flush();
                }
                

                i++;
            }
        }
        catch (Exception e)
        {
            // Errors are logged and not rethrown, so a failed publication leaves the committed
            // import in place and later refbooks still get their turn.
            _logger.Error($"Ошибка публикации в Kafka записей справочника '{refbookCode}', Exception: '{e.Message}'");
        }
    }

    /// <summary>
    /// The check runs only when it is requested, a group is set and the version is positive. It
    /// compares against the highest version stored for the group. For example, with last version 7,
    /// an incoming 8 passes, while 7 or 9 throws. A group with no packages passes.
    /// </summary>
    private async Task ValidatePreviousPackage(bool validatePreviousPackage, ImportPackageEntity importPackage)
    {
        if (validatePreviousPackage && importPackage.ImportPackageGroup != null && importPackage.Version > 0)
        {
            var previousPackage = await _context.ImportPackages
                .Where(x => x.ImportPackageGroupId == importPackage.ImportPackageGroup.Id)
                .OrderByDescending(x => x.Version)
                .FirstOrDefaultAsync();
                            
            if (previousPackage != null && previousPackage.Version != importPackage.Version - 1)
            {
                throw new Exception($"Не загружена предыдущая версия справочника. Версия загружаемого пакета {importPackage.Version}");
            }
        }
    }

    private IQueryable<ImportPackageEntity> FilterListQuery(
        IQueryable<ImportPackageEntity> queryItems,
        ImportPackageRequest importPackageRequest)
    {
        // The term is matched case-insensitively as a substring of the version text. For example,
        // "1" matches versions 1, 10 and 21.
        if (!string.IsNullOrWhiteSpace(importPackageRequest.Term))
        {
            queryItems = queryItems
                .Where(x => EF.Functions.ILike(x.Version.ToString(), string.Format("%{0}%", importPackageRequest.Term)));
        }
        return queryItems;
    }
    
    /// <summary>
    /// Returns the affected-row count that the metadata upserts depend on. On failure it logs the
    /// full script text before rethrowing, so the transaction in DownloadAsync still rolls back.
    /// </summary>
    private async Task<int> ExecuteSqlRawAsync(string commandText)
    {
        try
        {
            return await _context.Database.ExecuteSqlRawAsync(commandText);
        }
        catch (Exception e)
        {
            _logger.Error($"Ошибка выполнения скрипта. Exception: '{e.Message}', Script: '{commandText}");
            throw;
        }
    }
}
