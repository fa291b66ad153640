/*
 * Downloads one version of a reference book from the FFOMS NSI HTTP service through the named
 * client "NsiFfoms" and stores it locally, either directly or through a queued task. The version
 * must not exist yet; the service's version list supplies its dates and its structure supplies the
 * column list. From these it saves a RefbookVersionEntity with fields, creates a dedicated table
 * in schema nsi, and fills it page by page with raw INSERT statements. All of this runs in one
 * transaction on the shared context, which is rolled back on any exception. After commit,
 * protocols subscribed to the refbook's last-version event may be queued.
 */
using System.Linq.Expressions;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Nodes;
using AutoMapper;
using Sytadex.Mis.Core.Dto;
using Sytadex.Nsi.Application.Protocol.RunEvent;
using Sytadex.Nsi.Application.Protocol.Values;
using Sytadex.Nsi.Application.Service.Protocol;
using Sytadex.Nsi.Application.Service.QueueTask;
using Sytadex.Nsi.Application.Service.Refbook;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto.Refbook;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;

namespace Sytadex.Nsi.Application.Service.Ffoms;

public class FfomsRefbookVersionService : ListService
{
    /// <summary>
    /// One context carries the transaction opened in DownloadRefbookVersionAsync, so the raw CREATE
    /// TABLE and INSERT statements run inside it too.
    /// </summary>
    private readonly NsiDbContext _context;
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly ProtocolService _protocolService;
    private readonly QueueTaskService _queueTaskService;

    public FfomsRefbookVersionService(
        NsiDbContext context,
        IMapper mapper,
        IHttpClientFactory httpClientFactory,
        ProtocolService protocolService,
        QueueTaskService queueTaskService
    ) : base(mapper)
    {
        _context = context;
        _httpClientFactory = httpClientFactory;
        _protocolService = protocolService;
        _queueTaskService = queueTaskService;
    }

    /// <summary>
    /// Persists a queue task whose context holds the refbook code and requested version, then hands
    /// it to QueueTaskService.RunAsync and returns the Guid that call yields.
    /// </summary>
    public async Task<Guid> QueueDownloadRefbookVersionAsync(string refbookCode, Dto.Ffoms.QueueFfomsRefbookVersionDownloadRequest ffomsRefbookVersionDownloadRequest, CancellationToken cancellationToken = default)
    {
        var queueFfomsRefbookVersionDownloadContext =
            new QueueTaskFfomsRefbookVersionDownloadContext(refbookCode, ffomsRefbookVersionDownloadRequest.Version);
        var queueTask = QueueTaskEntity.New(QueueTaskTypeEnum.FfomsRefbookVersionDownload,
            $"Загрузка ФОМС справочника '{refbookCode}' версии '{ffomsRefbookVersionDownloadRequest.Version}'", queueFfomsRefbookVersionDownloadContext);
        await _context.QueueTasks.AddAsync(queueTask, cancellationToken);
        await _context.SaveChangesAsync(cancellationToken);
        return await _queueTaskService.RunAsync(queueTask, cancellationToken);
    }

    /// <summary>
    /// Version must be "major.minor" with integer parts, e.g. "1.12" gives major 1, minor 12; any
    /// other shape throws from int.Parse or the index, and the catch rolls back.
    /// </summary>
    public async Task DownloadRefbookVersionAsync(string refbookCode, Dto.Ffoms.FfomsRefbookVersionDownloadRequest ffomsRefbookVersionDownloadRequest, CancellationToken cancellationToken = default)
    {
        using var transaction = _context.Database.BeginTransaction();
        try
        {
            var major = int.Parse(ffomsRefbookVersionDownloadRequest.Version.Split(".")[0]);
            var minor = int.Parse(ffomsRefbookVersionDownloadRequest.Version.Split(".")[1]);

            // A version counts as a duplicate when refbook code, major and minor all match;
            // downloading it again throws.
            var anyExists =
                await _context.RefbookVersions.AnyAsync(
                    x => x.Refbook.Code == refbookCode && x.Major == major && x.Minor == minor);
            if (anyExists)
            {
                throw new Exception("Версия справочника уже загружена");
            }

            // Relative URL; the host comes from the named client's base address.
            var url = "versions";
            url = url + "?identifier=" + refbookCode;
            var message = new HttpRequestMessage(HttpMethod.Get, url);

            var ffomsHttpClient = _httpClientFactory.CreateClient("NsiFfoms");
            var response = await ffomsHttpClient.SendAsync(message, cancellationToken);
            var json = await response.Content.ReadAsStringAsync(cancellationToken);
            var jToken = JsonNode.Parse(json);

            var cmd = new Dto.NsiFfoms.NsiFfomsVersionResponse();
            cmd.Total = jToken["total"].GetValue<int>();
            cmd.List = new List<Dto.NsiFfoms.NsiFfomsVersionItemResponse>();

            // Only an entry whose "version" string equals the requested one exactly is taken; if
            // none matches this is null and reading its dates below throws.
            var jtResponseBodyVersion = jToken["list"].AsArray().FirstOrDefault(x => x["version"].GetValue<string>() == ffomsRefbookVersionDownloadRequest.Version);

            url = "structure?identifier=" + refbookCode + "&version=" + ffomsRefbookVersionDownloadRequest.Version;
            message = new HttpRequestMessage(HttpMethod.Get, url);
            response = await ffomsHttpClient.SendAsync(message, cancellationToken);
            json = await response.Content.ReadAsStringAsync(cancellationToken);
            var refbookPasport = JsonNode.Parse(json);

            var refbook = await _context.Refbooks.FirstOrDefaultAsync(x => x.Code == refbookCode, cancellationToken);

            // Dates arrive as dd.MM.yyyy, e.g. "05.03.2021" parses to 5 March 2021; any other
            // format throws and the whole download is rolled back.
            var refbookVersion = new RefbookVersionEntity
            {
                Refbook = refbook,
                Major = major,
                Minor = minor,
                CreateDate = DateTime.ParseExact(jtResponseBodyVersion["createDate"].GetValue<string>(), "dd.MM.yyyy", System.Globalization.CultureInfo.InvariantCulture),
                PublishDate = DateTime.ParseExact(jtResponseBodyVersion["publishDate"].GetValue<string>(), "dd.MM.yyyy", System.Globalization.CultureInfo.InvariantCulture),
                Fields = new List<RefbookVersionFieldEntity>()
            };

            // Names are lowercased here to match the quoted lowercase column names that
            // CreateTableAsync gives the data table.
            foreach (var field in refbookPasport["Columns"].AsArray())
            {
                var refbookVersionField = new RefbookVersionFieldEntity
                {
                    Name = field["Name"].GetValue<string>().ToLower(),
                    DataType = GetFieldType(field),
                    Description = field["Description"].GetValue<string>()
                };
                refbookVersion.Fields.Add(refbookVersionField);
            }

            await _context.RefbookVersions.AddAsync(refbookVersion, cancellationToken);
            // Saving here assigns refbookVersion.Id, which RemoveOldVersions and the later
            // last-version check rely on.
            await _context.SaveChangesAsync(cancellationToken);

            // The table must exist before LoadDataAsync inserts into it, so the two calls cannot
            // swap.
            await CreateTableAsync(refbookCode, ffomsRefbookVersionDownloadRequest.Version, refbookPasport, cancellationToken);
            await LoadDataAsync(refbookCode, ffomsRefbookVersionDownloadRequest.Version, refbookPasport, cancellationToken);

            await RefbookVersionService.RemoveOldVersions(_context, refbook, refbookVersion.Id, cancellationToken);

            transaction.Commit();

            // Runs only after commit; that method catches every exception, so a failure there
            // never undoes the download.
            await QueueExecuteRelatedProtocolsAsync(refbookVersion);
        }
        catch (Exception ex)
        {
            transaction.Rollback();
            throw ex;
        }

    }

    /// <summary>
    /// Builds one column per structure column, in structure order; e.g. code "F002" and version
    /// "1.5" give table nsi."F002__1.5", and a column NAME of type INTEGER becomes "name" integer.
    /// </summary>
    private async Task CreateTableAsync(string ffomsCode, string version, JsonNode refbookPasport, CancellationToken cancellationToken)
    {
        var columnDefinitions = new List<string>();
        foreach (var field in refbookPasport["Columns"].AsArray())
        {
            var columnDefinition = QuoteColumnName(field["Name"].GetValue<string>()) + " " + GetFieldType(field);
            columnDefinitions.Add(columnDefinition);
        }

        // Doubling double quotes keeps the name inside the quoted identifier.
        var tableName = $"{ffomsCode}__{version}".Replace("\"", "\"\"");
        var ownerTable = _context.GetDataBaseOwner(cancellationToken);
        var createTableCommand = $@"
CREATE TABLE nsi.""{tableName}"" (
    {string.Join(",\n", columnDefinitions)}
);
alter table nsi.""{tableName}"" owner to {ownerTable};";
        await _context.Database.ExecuteSqlRawAsync(createTableCommand, cancellationToken);
    }

    private string ReplaceColumnName(string columnName)
    {
        columnName = columnName.Replace("ORDER", "\"ORDER\"");
        columnName = columnName.Replace("GROUP", "\"GROUP\"");
        if (columnName != "DESCRIPTION" && columnName != "NOMDESCR")
        {
            columnName = columnName.Replace("DESC", "\"DESC\"");
        }
        return columnName;
    }

    /// <summary>
    /// Quoting lets names such as ORDER or DESC serve as columns; e.g. Order becomes "order", and
    /// embedded quotes are doubled.
    /// </summary>
    private static string QuoteColumnName(string columnName)
    {
        return "\"" + columnName.ToLower().Replace("\"", "\"\"") + "\"";
    }

    /// <summary>
    /// Only the exact string "INTEGER" maps to integer; every other DataType becomes text.
    /// </summary>
    private string GetFieldType(JsonNode field)
    {
        if (field["DataType"].GetValue<string>() == "INTEGER")
        {
            return "integer";
        }

        return "text";
    }

    /// <summary>
    /// Pages of 500 rows are requested from page 1; total starts at int.MaxValue so the first page
    /// is always fetched, then the server's total takes over. For total 1234, pages 1 to 3 load
    /// 500, 500 and 234 rows and the loop ends at 1234.
    /// </summary>
    private async Task LoadDataAsync(string ffomsCode, string version, JsonNode refbookPasport, CancellationToken cancellationToken)
    {
        // Quoted names with raw DataType in structure order; the index j in the value loop relies
        // on this order.
        var columns = new (string Name, string DataType)[refbookPasport["Columns"].AsArray().Count()];
        var i = 0;
        foreach (var field in refbookPasport["Columns"].AsArray())
        {
            var columnName = QuoteColumnName(field["Name"].GetValue<string>());
            columns[i] = (columnName, field["DataType"].GetValue<string>());
            i++;
        }

        var tableName = $"{ffomsCode}__{version}".Replace("\"", "\"\"");
        string insertHeader = $@"INSERT INTO nsi.""{tableName}""({string.Join(",", columns.Select(x => x.Name))}) VALUES ";

        var total = int.MaxValue;
        var loadedCount = 0;
        var page = 0;
        while (loadedCount < total)
        {
            page++;
            int retryCount = 10;
            JsonNode jtResponse = null;
            // Up to 10 attempts per page; a reply without "total" counts as failed and is
            // requested again.
            while (retryCount > 0)
            {
                var url = $"data?identifier={ffomsCode}&version={version}&page={page}&size=500";
                var message = new HttpRequestMessage(HttpMethod.Get, url);
                var ffomsHttpClient = _httpClientFactory.CreateClient("NsiFfoms");
                var response = await ffomsHttpClient.SendAsync(message, cancellationToken);
                var json = await response.Content.ReadAsStringAsync(cancellationToken);
                jtResponse = JsonNode.Parse(json);

                if (jtResponse["total"] != null)
                {
                    break;
                }

                retryCount--;
            }

            if (retryCount == 0)
            {
                throw new Exception($"Сервис nsi.ffoms.ru за заданное кол-во попыток не смог вернуть данные по справочнику");
            }

            total = jtResponse["total"].GetValue<int>();
            // Raw structure names, used to sort each record's cells into column order.
            var columnNames = refbookPasport["Columns"].AsArray().Select(x => x["Name"].GetValue<string>()).ToList();

            var items = new List<string>();
            foreach (var item in jtResponse["list"].AsArray())
            {
                // Each record is an array of column/value cells, sorted by position in the
                // structure with SYS_RECORDID, SYS_HASH and version dropped; a cell not in the
                // structure gets index -1 and sorts first, and a repeated column name makes
                // ToDictionary throw.
                var dict = item.AsArray()
                .OrderBy(x => columnNames.IndexOf(x["column"].GetValue<string>()))
                .Where(x => x["column"].GetValue<string>() != "SYS_RECORDID"
                    && x["column"].GetValue<string>() != "SYS_HASH"
                    && x["column"].GetValue<string>() != "version"
                )
                .ToDictionary(x => x["column"].GetValue<string>(), x => x["value"]?.GetValue<string>());


                var j = 0;
                var listValues = new List<string>();
                foreach (var value in dict)
                {
                    // Null becomes SQL null, an INTEGER column value that parses as long goes in
                    // unquoted, and anything else becomes a literal with single quotes doubled,
                    // e.g. O'Brien gives 'O''Brien'.
                    var csharpValue = value.Value;
                    if (csharpValue == null)
                    {
                        listValues.Add("null");
                        j++;
                        continue;
                    }
                    if (columns[j].DataType == "INTEGER" && long.TryParse(csharpValue, out _))
                    {
                        listValues.Add(csharpValue);
                        j++;
                        continue;
                    }
                    var replacedSingleQuote = csharpValue.Replace("'", "''");
#pragma warning disable EF1002
                    // Braces are doubled because ExecuteSqlRawAsync reads braced numbers as
                    // parameter placeholders; e.g. "{0}" is sent as "{{0}}".
                    var replacedCurlyBrace = replacedSingleQuote.Replace("{", "{{").Replace("}", "}}");
                    listValues.Add($"'{replacedCurlyBrace}'");
                    j++;
                }

                items.Add($"({string.Join(", ", listValues)})");
            }
            // Counts rows on this page; the loop stops once the count reaches the server's total.
            loadedCount += items.Count;

            // One multi-row INSERT per page, at most 500 tuples.
            var insertBody = $"{insertHeader} {string.Join(",", items)}";
            await _context.Database.ExecuteSqlRawAsync(insertBody, cancellationToken);
        }
    }

    /// <summary>
    /// Returns early unless the refbook's settings deserialize as RefbookSettingDataExternal with
    /// ExecuteRelatedProtocolOnLoad set, and unless this version is the refbook's highest.
    /// </summary>
    private async Task QueueExecuteRelatedProtocolsAsync(RefbookVersionEntity refbookVersion)
    {
        try
        {
            var refbookSetting = await _context.RefbookSettings.FirstOrDefaultAsync(x => x.RefbookId == refbookVersion.RefbookId);
            var data = JsonSerializer.Deserialize<RefbookSettingDataBase>(refbookSetting.Data) as RefbookSettingDataExternal;

            if (data is null || !data.ExecuteRelatedProtocolOnLoad)
            {
                return;
            }

            // The sort key is major*100000+minor, e.g. 2.3 gives 200003 and ranks above 1.999 at
            // 100999.
            var lastVersion = await _context.RefbookVersions.Include(x => x.Refbook).Where(x => x.RefbookId == refbookVersion.RefbookId)
                                            .OrderByDescending(x => (x.Major * 100000L) + x.Minor)
                                            .FirstOrDefaultAsync();

            if (lastVersion.Id != refbookVersion.Id)
            {
                return;
            }

            // With jsonb @> on arrays, each of these three objects must be contained in some
            // element of RunEvents, not necessarily the same one.
            var runEvents = $@"[{{""!t"":""{nameof(RefbookLastVersionSuccessDownloadProtocolRunEvent)}""}}, {{""RefbookCode"":""{refbookVersion.Refbook.Code}""}}, {{""Disabled"": false}}]";

            var sql = @"
select *
from nsi_service.protocol
where data->'RunEvents'@>{0}::jsonb";

            // The JSON text is bound as parameter {0} and cast to jsonb in the query.
            var protocolIds = _context.Protocols.FromSqlRaw(sql, runEvents).Select(x => x.Id).ToList();

            foreach (var protocolId in protocolIds)
            {
                // Each matching protocol is queued with empty inputs and files.
                var inputs = new Dictionary<string, ProtocolValueContextBase>();
                var files = new Dictionary<string, FormFileOpenReadStream>();
                await _protocolService.QueueExecuteAsync(protocolId, inputs, files, null);
            }
        }
        catch (Exception)
        {
            //протокол может загрузиться не одним справочником. ожидаемое поведение. логировать не надо
        }
    }
}
