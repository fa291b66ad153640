/*
 * Copies a versioned refbook from a remote HTTP source into a PostgreSQL copy table, then merges
 * that copy into the matching local "mis" refbook table. The two Queue methods only save a task
 * and hand it to QueueTaskService; DownloadRefbookVersionAsync and UnloadToMisAsync do the work. A
 * download reads metadata, fields and paged rows, stores version and field rows through EF Core,
 * rebuilds and fills the copy table inside one transaction, then, if it is the newest version,
 * replicates it through matching protocols or by queueing an unload. The unload builds one SQL
 * batch that updates, inserts, relinks self references and closes rows, runs it, prunes old
 * versions and queues a full-export publish task. All steps share the injected NsiDbContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Text;
using System.Text.Json;
using AutoMapper;
using Sytadex.Mis.Core.Common.Exceptions;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Protocol.Values;
using Sytadex.Nsi.Application.Service.Protocol;
using Sytadex.Nsi.Application.Service.QueueTask;
using Sytadex.Nsi.Application.Service.Refbook;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.Sytadex;
using Sytadex.Nsi.Dto.KafkaEvent;
using Sytadex.Nsi.Dto.Mis.Refbook;
using Sytadex.Nsi.Dto.Protocol;
using Sytadex.Nsi.Dto.Refbook;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Npgsql;
using NpgsqlTypes;

namespace Sytadex.Nsi.Application.Service.Sytadex;

public class SytadexRefbookVersionService : ListService
{
	/// <summary>
	/// Used for EF queries, raw SQL and the download transaction alike, so raw table creation and
	/// inserts run on the same connection as the entity saves.
	/// </summary>
	private readonly NsiDbContext _context;
	private readonly NsiApplicationInitOptions _nsiSytadexOptions;
	private readonly ProtocolService _protocolService;
	private readonly QueueTaskService _queueTaskService;
	
    public SytadexRefbookVersionService(
		IMapper mapper,
		NsiDbContext context,
		NsiApplicationInitOptions nsiSytadexOptions,
		ProtocolService protocolService,
		QueueTaskService queueTaskService) : base(mapper)
	{
		_context = context;
		_nsiSytadexOptions = nsiSytadexOptions;
		_protocolService = protocolService;
		_queueTaskService = queueTaskService;
	}

	/// <summary>
	/// The task context keeps the code and version string exactly as received; parsing happens only
	/// when the task later runs the download.
	/// </summary>
	public async Task<Guid> QueueDownloadRefbookVersionAsync(
		string refbookCode,
		QueueSytadexRefbookVersionDownloadRequest queueSytadexRefbookVersionDownloadRequest,
		CancellationToken cancellationToken = default)
	{
		var taskContext = new QueueTaskSytadexRefbookVersionDownloadContext(refbookCode, queueSytadexRefbookVersionDownloadRequest.Version);
		var queueTask = QueueTaskEntity.New(
			QueueTaskTypeEnum.SytadexRefbookVersionDownload,
			$"Загрузка справочника Клевер '{refbookCode}' версии '{queueSytadexRefbookVersionDownloadRequest.Version}'",
			taskContext);
		// The task row is saved before RunAsync, so it is already stored when the runner receives
		// it; the returned Guid comes from the runner.
		await _context.QueueTasks.AddAsync(queueTask, cancellationToken);
		await _context.SaveChangesAsync(cancellationToken);
		
		return await _queueTaskService.RunAsync(queueTask, cancellationToken);
	}

	/// <summary>
	/// Also called from ReplicateRefbookDataByDynamicAsync after a download of the newest version.
	/// </summary>
	public async Task<Guid> QueueUnloadToMisAsync(
	    string refbookCode,
	    QueueSytadexRefbookVersionUnloadToMisRequest queueSytadexRefbookVersionUnloadToMisRequest,
	    CancellationToken cancellationToken = default)
    {
	    var taskContext = new QueueTaskSytadexRefbookVersionUnloadToMisContext(refbookCode, queueSytadexRefbookVersionUnloadToMisRequest.Version);
		var queueTask = QueueTaskEntity.New(
			QueueTaskTypeEnum.SytadexRefbookVersionUnloadToMis,
			$"Выгрузка справочника Клевер '{refbookCode}' версии '{queueSytadexRefbookVersionUnloadToMisRequest.Version}'",
			taskContext);
		await _context.QueueTasks.AddAsync(queueTask, cancellationToken);
		await _context.SaveChangesAsync(cancellationToken);
		
		return await _queueTaskService.RunAsync(queueTask, cancellationToken);
	}
	
	public async Task DownloadRefbookVersionAsync(
		string refbookCode,
		SytadexRefbookVersionDownloadRequest sytadexRefbookVersionDownloadRequest,
		CancellationToken cancellationToken = default)
	{
		// One transaction covers the entity saves, the drop and create of the copy table, the row
		// inserts and the old-version removal; replication starts only after Commit.
		using var transaction = _context.Database.BeginTransaction();
		try
		{
			// Picks the first configured source whose "_{Suffix}" ends the code, e.g. code "abc_x"
			// matches a source with Suffix "x".
			var dataSource = _nsiSytadexOptions.NsiSytadex.DataSources.FirstOrDefault(x => refbookCode.EndsWith($"_{x.Suffix}"));
			if (dataSource is null)
			{
				throw new DomainException($"Источник данных для справочника '{refbookCode}' не найден");
			}
			
			// Version must look like "major.minor" with integer parts; "2.05" yields 2 and 5, so
			// table names later use "2.5". A missing part throws IndexOutOfRangeException and a
			// non-number throws FormatException, both handled by the rollback below.
			var major = int.Parse(sytadexRefbookVersionDownloadRequest.Version.Split(".")[0]);
			var minor = int.Parse(sytadexRefbookVersionDownloadRequest.Version.Split(".")[1]);
			// Removes every "_{Suffix}" occurrence, so "abc_x" becomes "abc", the code the remote
			// API is queried with.
			var prepareRefbookCode = refbookCode.Replace($"_{dataSource.Suffix}", string.Empty);
			
			using (var httpClient = new HttpClient())
			{
				httpClient.BaseAddress = new Uri(dataSource.NsiApiUrl);

				var urlInfo = $"misRefbook/view?pageSize=1&pageNumber=1&code={prepareRefbookCode}";
				var requestInfo = new HttpRequestMessage(HttpMethod.Get, urlInfo);
				
				var responseRefbook = await httpClient.SendAsync(requestInfo, cancellationToken);
				var refbookInfo = await responseRefbook.Content.ReadFromJsonAsync<PageList<RefbookView>>(cancellationToken);

				var refbookView = refbookInfo.Items.FirstOrDefault();
				
				// The term filter may return several versions, so the entry is then chosen by
				// exact equality with the requested Version string.
				var urlLastVersion = $"misRefbook/{prepareRefbookCode}/version/view?pageSize={int.MaxValue}&pageNumber=1&term={sytadexRefbookVersionDownloadRequest.Version}&sort=version desc";
				var requestLastVersion = new HttpRequestMessage(HttpMethod.Get, urlLastVersion);

				var responseLastVersion = await httpClient.SendAsync(requestLastVersion, cancellationToken);
				var refbookVersions = await responseLastVersion.Content.ReadFromJsonAsync<PageList<RefbookVersionView>>(cancellationToken);

				var loadingRefbookVersion = refbookVersions.Items.FirstOrDefault(x => x.Version == sytadexRefbookVersionDownloadRequest.Version);

				var urlFields = $"misRefbook/{prepareRefbookCode}/version/{sytadexRefbookVersionDownloadRequest.Version}/field";
				var requestFields = new HttpRequestMessage(HttpMethod.Get, urlFields);
				
				var responseFields = await httpClient.SendAsync(requestFields, cancellationToken);
				var loadingRefbookFields = await responseFields.Content.ReadFromJsonAsync<BaseList<RefbookVersionField>>(cancellationToken);
				
				// The Id taken from the list entry is what the detail call needs; the detail
				// supplies the metas for a newly created version.
				var urlLastVersionDetail = $"misRefbook/{prepareRefbookCode}/version/{loadingRefbookVersion!.Id}";
				var requestLastVersionDetail = new HttpRequestMessage(HttpMethod.Get, urlLastVersionDetail);
				
				var responseLastVersionDetail = await httpClient.SendAsync(requestLastVersionDetail, cancellationToken);
				var loadingRefbookVersionDetail = await responseLastVersionDetail.Content.ReadFromJsonAsync<RefbookVersion>(cancellationToken);


				// The local refbook is found by the full suffixed code, not by the stripped remote
				// code.
				var refbook = await _context.Refbooks.FirstOrDefaultAsync(x =>
					x.Code == refbookCode
					, cancellationToken);

				// Fields are included so that the upsert loop below sees the field rows already
				// stored for this major and minor.
				var refbookVersionEntity = await _context.RefbookVersions
					.Include(x => x.Fields)
					.FirstOrDefaultAsync(x =>
						x.RefbookId == refbook.Id &&
						x.Major == major &&
						x.Minor == minor
						, cancellationToken);

				// Only a new version takes metas from the remote detail, each value stored as the
				// UTF-8 bytes of its ToString(); an existing version keeps its metas.
				if (refbookVersionEntity == null)
				{
					refbookVersionEntity = new RefbookVersionEntity
					{
						Refbook = refbook!,
						Major = major,
						Minor = minor,
						Fields = new List<RefbookVersionFieldEntity>(),
						RefbookVersionMetas = loadingRefbookVersionDetail.RefbookVersionMetas.Select(x => new RefbookVersionMetaEntity
						{
							Type = x.Type,
							Value = Encoding.UTF8.GetBytes(x.Value.ToString())
						}).ToList()
					};
					
					await _context.RefbookVersions.AddAsync(refbookVersionEntity, cancellationToken);
				}

				// Dates are overwritten from the list entry for both new and existing versions.
				refbookVersionEntity.CreateDate = loadingRefbookVersion.CreateDate;
				refbookVersionEntity.PublishDate = loadingRefbookVersion.PublishDate;

				// Upsert keyed on name: the remote DataBaseName is compared with the local Name,
				// and local fields that the remote no longer sends stay in Fields.
				foreach (var field in loadingRefbookFields.Items)
				{
					var fieldEntity = refbookVersionEntity.Fields.FirstOrDefault(x => x.Name == field.DataBaseName);
					if (fieldEntity is null)
					{
						fieldEntity = new RefbookVersionFieldEntity();
						refbookVersionEntity.Fields.Add(fieldEntity);
					}
					
					fieldEntity.Name = field.DataBaseName;
					fieldEntity.DataType = field.DataType;
					fieldEntity.Description = field.Description;
					fieldEntity.IsRequired = field.IsRequired;
					fieldEntity.ForeignTableName = field.ForeignRefbookName;
					fieldEntity.Description = field.Description;
					fieldEntity.Note = field.Note;
				}

				// Saving here assigns refbookVersionEntity.Id, which RemoveOldVersions is given as
				// the version to keep.
				await _context.SaveChangesAsync(cancellationToken);

				// Both the copy table and the remote data request use the rebuilt "major.minor"
				// string, and the columns come from every stored field, including ones kept from
				// earlier loads.
				await CreateTableAsync(refbookCode, prepareRefbookCode, $"{major}.{minor}", refbookVersionEntity.Fields, cancellationToken);
				await LoadDataAsync(httpClient, refbookCode, prepareRefbookCode, $"{major}.{minor}", refbookVersionEntity.Fields, cancellationToken);

				await RefbookVersionService.RemoveOldVersions(_context, refbook, refbookVersionEntity.Id, cancellationToken);
					
				transaction.Commit();

				// Runs after Commit, so protocols or the queued unload see the committed copy
				// table and version rows.
				await ReplicateRefbookDataAsync(refbookVersionEntity, dataSource, cancellationToken);
			}
		}
		catch (Exception e)
		{
			// Any failure before Commit, including HTTP, JSON or parse errors, undoes the saves
			// and table changes and is rethrown.
			transaction.Rollback();
			throw e;
		}
	}

    public async Task UnloadToMisAsync(
	    string sytadexRefbookCode,
	    SytadexRefbookVersionUnloadToMisRequest sytadexRefbookVersionUnloadToMisRequest,
	    CancellationToken cancellationToken = default)
	{
		var dataSource = _nsiSytadexOptions.NsiSytadex.DataSources.FirstOrDefault(x => sytadexRefbookCode.EndsWith($"_{x.Suffix}"));
		if (dataSource is null)
		{
			throw new DomainException($"Источник данных для справочника '{sytadexRefbookCode}' не найден");
		}
		
		var major = int.Parse(sytadexRefbookVersionUnloadToMisRequest.Version.Split(".")[0]);
		var minor = int.Parse(sytadexRefbookVersionUnloadToMisRequest.Version.Split(".")[1]);
		var misRefbookCode = sytadexRefbookCode.Replace($"_{dataSource.Suffix}", string.Empty);
		
		// This version of the suffixed refbook is used only as the source of metas when a new mis
		// version is created below.
		var refbookVersion = await _context.RefbookVersions
			.Include(x => x.RefbookVersionMetas)
			.FirstOrDefaultAsync(x =>
				x.Refbook.Code == sytadexRefbookCode &&
				x.Major == major &&
				x.Minor == minor);

		var refbook = await _context.Refbooks.FirstOrDefaultAsync(x => x.Code == misRefbookCode, cancellationToken);
		
		// Versions are ordered by major * 100000 + minor, so 3.12 (300012) sorts above 3.9
		// (300009), which a string sort would not do.
		var lastRefbookVersion = await _context.RefbookVersions
			.Include(x => x.Fields)
			.Include(x => x.RefbookVersionMetas)
			.Where(x => x.Refbook.Code == misRefbookCode && 
						x.Refbook.RefbookType.Name == "mis")
			.OrderByDescending(x => x.Major * 100000L + x.Minor)
			.FirstOrDefaultAsync(cancellationToken);

		// A new mis version is created only when the requested version is higher, e.g. 3.12
		// against a latest 3.9; otherwise the existing latest mis version and its fields drive the
		// scripts.
		if (major * 100000 + minor > lastRefbookVersion.Major * 100000 + lastRefbookVersion.Minor)
		{
			// The new version copies its field list from the latest mis version and its metas from
			// the suffixed version, with CreateDate set to local time.
			var newRefbookVersion = new RefbookVersionEntity
			{
				Refbook = refbook!,
				Major = major,
				Minor = minor,
				Fields = lastRefbookVersion.Fields.Select(x=> new RefbookVersionFieldEntity
				{
					RefbookVersionId = x.RefbookVersionId,
					RefbookVersion = x.RefbookVersion,
					Name = x.Name,
					DataType = x.DataType,
					Description = x.Description,
					IsRequired = x.IsRequired,
					ForeignTableName = x.ForeignTableName,
					Note = x.Note
				}).ToList(),
				RefbookVersionMetas = refbookVersion.RefbookVersionMetas.Select(x=>new RefbookVersionMetaEntity
				{
					Type = x.Type,
					Value = x.Value
				}).ToList(),
				CreateDate = DateTime.Now
			};
		
			lastRefbookVersion = newRefbookVersion;
			
			await _context.RefbookVersions.AddAsync(lastRefbookVersion);
			await _context.SaveChangesAsync();
		}

		// Maps each foreign refbook name to the quoted name of its latest copy table, for the
		// joins built by the script methods.
		var data = new Dictionary<string, string>();

		// Distinct ensures each foreign refbook is resolved once; a repeated key would make
		// Dictionary.Add throw.
		foreach (var fieldName in lastRefbookVersion.Fields.Where(x => !string.IsNullOrWhiteSpace(x.ForeignTableName)).Select(x=>x.ForeignTableName).Distinct())
		{
			// Looks up the newest downloaded version of "{fieldName}_{suffix}"; if none exists the
			// unload stops before any SQL runs.
			var fieldRefbookVersion = await _context.RefbookVersions
				.Where(x => 
					x.Refbook.Code == string.Format("{0}_{1}", fieldName, dataSource.Suffix))
				.OrderByDescending(x => x.Major * 100000L + x.Minor)
				.FirstOrDefaultAsync();
			
			if (fieldRefbookVersion is null)
			{
				throw new DomainException($"Не загружен связаный справочник '{fieldName}'");
			}

			// E.g. name "reg", suffix "x", version 4.2 give "reg_x__4.2" in double quotes, which
			// the dot in the name requires.
			data.Add(fieldName, $"\"{fieldName}_{dataSource.Suffix}__{fieldRefbookVersion.Major}.{fieldRefbookVersion.Minor}\"");
		}
		
		// The batch order matters: update existing rows, insert new ones, relink self references
		// only after the inserts have given new rows their ids, then close rows missing from the
		// source.
		var s = new StringBuilder();
		
		s.AppendLine(GetUpdateScript(dataSource.Suffix, 
			sytadexRefbookCode, 
			$"{major}.{minor}", 
			misRefbookCode,
			lastRefbookVersion.Fields,
			data));
		
		s.AppendLine(GetAddScript(dataSource.Suffix, 
			sytadexRefbookCode, 
			$"{major}.{minor}", 
			misRefbookCode,
			lastRefbookVersion.Fields,
			data));
		
		// The self-reference step is added only when some field points at this same mis refbook.
		if (lastRefbookVersion.Fields.Any(field => field.ForeignTableName == misRefbookCode))
		{
			s.AppendLine(GetSetSelfReferenceScript(dataSource.Suffix, 
				sytadexRefbookCode, 
				$"{major}.{minor}", 
				misRefbookCode,
				lastRefbookVersion.Fields,
				data));
		}
		
		s.AppendLine(GetCloseScript(sytadexRefbookCode,
			$"{major}.{minor}",
			misRefbookCode));
		
		// All statements go to the database as one raw command.
		await _context.Database.ExecuteSqlRawAsync(s.ToString());

		// Old versions are pruned only after the merge, with the version whose fields were used
		// kept.
		await RefbookVersionService.RemoveOldVersions(_context, refbook, lastRefbookVersion.Id, cancellationToken);

		// Queues a FullExport publish task for the mis refbook, with the other three context
		// arguments left empty.
		var taskContext = new QueueTaskKafkaEventPublishRefbookContext(refbook.Code, string.Empty, string.Empty, string.Empty, KafkaEventPublishRefbookTypeEnum.FullExport);
		var queueTask = QueueTaskEntity.New(
			QueueTaskTypeEnum.KafkaEventPublishRefbook,
			$"Публикация в Kafka справочника '{refbook.Code}' после репликации",
			taskContext);
		await _context.QueueTasks.AddAsync(queueTask, cancellationToken);
		await _context.SaveChangesAsync(cancellationToken);
		
		await _queueTaskService.RunAsync(queueTask, cancellationToken);
	}

	/// <summary>
	/// Builds an UPDATE that rewrites mis rows whose guid appears in the copy table and whose
	/// values differ, translating foreign keys from copy-table ids to mis ids.
	/// </summary>
	private string GetUpdateScript(string suffix,
		string sytadexRefbookCode,
		string sytadexVersion, 
		string misRefbookCode, 
		List<RefbookVersionFieldEntity> fields,
		Dictionary<string, string> foreignTableNames) 
	{
		// The mis id and guid columns are left out of SET: the guid is the match key and the id
		// belongs to the mis table itself.
		var copyFields = fields
			.Where(field => !new[] { $"{misRefbookCode}_id", $"{misRefbookCode}_guid" }.Contains(field.Name))
			.ToList();
		// A foreign field gets the mis id from the second join alias; a plain field is copied
		// straight from the source row.
		var s = new StringBuilder(@$"
UPDATE nsi.{misRefbookCode.ToSnakeCase()} AS dest_table
SET 
    {string.Join(",\n", copyFields.Select(field =>
				!string.IsNullOrWhiteSpace(field.ForeignTableName)
					? $"{field.Name} = {field.ForeignTableName}_{field.Id}.{field.ForeignTableName}_id"
					: $"{field.Name} = source_table.{field.Name}"))} 
FROM nsi.""{sytadexRefbookCode}__{sytadexVersion}"" as source_table");
		
		// For each foreign field, the first join finds the referenced row in the foreign copy
		// table by source id to get its guid, and the second finds the mis row with that guid.
		// Aliases include field.Id, so field 7 pointing to "reg" with suffix "x" uses reg_7_x and
		// reg_7, and two fields on one table do not clash.
		foreach (var field in fields.Where(x=>!string.IsNullOrWhiteSpace(x.ForeignTableName)))
		{
			s.AppendLine(@$"
    left join nsi.{foreignTableNames[field.ForeignTableName]} as {field.ForeignTableName}_{field.Id}_{suffix} on source_table.{field.Name} = {field.ForeignTableName}_{field.Id}_{suffix}.{field.ForeignTableName}_id
    left join nsi.{field.ForeignTableName} as {field.ForeignTableName}_{field.Id} on {field.ForeignTableName}_{field.Id}_{suffix}.{field.ForeignTableName}_guid = {field.ForeignTableName}_{field.Id}.{field.ForeignTableName}_guid");
		}

		// Rows are paired across the two tables by the guid column.
		s.AppendLine(@$"
WHERE source_table.{misRefbookCode}_guid = dest_table.{misRefbookCode}_guid");

		// Only rows with at least one differing value are updated; the condition is left out when
		// there is no column to compare.
		if (copyFields.Count() > 0)
		{
			s.AppendLine(@$"
    and
    (
        {string.Join(" or ", copyFields.Select(field =>
				!string.IsNullOrWhiteSpace(field.ForeignTableName)
					? $"source_table.{field.Name} != {field.ForeignTableName}_{field.Id}.{field.ForeignTableName}_id"
					: $"source_table.{field.Name} != dest_table.{field.Name}"))}
    )");
		}

		s.Append(";");

		return s.ToString();
	}
	
	/// <summary>
	/// Builds an INSERT of copy-table rows whose guid is not yet in the mis table, with foreign
	/// keys translated by the same join pair as the update.
	/// </summary>
	private string GetAddScript(string suffix,
		string sytadexRefbookCode,
		string sytadexVersion, 
		string misRefbookCode, 
		List<RefbookVersionFieldEntity> fields,
		Dictionary<string, string> foreignTableNames) 
	{
		// Only the mis id is excluded; the guid is copied so later updates and closes can match
		// the row.
		var copyFields = fields
			.Where(field => !new[] { $"{misRefbookCode}_id" }.Contains(field.Name))
			.ToList();
		
		var s = new StringBuilder(@$"
insert into nsi.{misRefbookCode}({string.Join(", ", copyFields.Select(x => x.Name))})
select
    {string.Join(",\n", copyFields.Select(field =>
				!string.IsNullOrWhiteSpace(field.ForeignTableName)
					? $"{field.ForeignTableName}_{field.Id}.{field.ForeignTableName}_id"
					: $"source_table.{field.Name}"))}
from nsi.""{sytadexRefbookCode}__{sytadexVersion}"" as source_table
	left join nsi.{misRefbookCode} as dest_table on source_table.{misRefbookCode}_guid = dest_table.{misRefbookCode}_guid");

		foreach (var field in copyFields.Where(x=>!string.IsNullOrWhiteSpace(x.ForeignTableName)))
		{
			s.AppendLine(@$"
    left join nsi.{foreignTableNames[field.ForeignTableName]} as {field.ForeignTableName}_{field.Id}_{suffix} on source_table.{field.Name} = {field.ForeignTableName}_{field.Id}_{suffix}.{field.ForeignTableName}_id
    left join nsi.{field.ForeignTableName} as {field.ForeignTableName}_{field.Id} on {field.ForeignTableName}_{field.Id}_{suffix}.{field.ForeignTableName}_guid = {field.ForeignTableName}_{field.Id}.{field.ForeignTableName}_guid");
		}

		// Together with the left join on guid this keeps only source rows with no mis counterpart.
		s.AppendLine(@$"
where dest_table.{misRefbookCode}_guid is null;");

		return s.ToString();
	}

	/// <summary>
	/// Builds one UPDATE per self-referencing field, to run after the insert so parents added in
	/// the same batch already have mis ids.
	/// </summary>
	private string GetSetSelfReferenceScript(string suffix,
		string sytadexRefbookCode,
		string version, 
		string misRefbookCode, 
		List<RefbookVersionFieldEntity> fields,
		Dictionary<string, string> foreignTableNames)
	{
		var s = new StringBuilder();

		// For each mis row the chain is: its copy row by guid, the copy row its field value points
		// to by id, that row's guid, then the mis row with that guid, whose id is written back;
		// foreignTableNames holds this refbook because its own name was a foreign table name.
		foreach (var field in fields.Where(field=>field.ForeignTableName == misRefbookCode))
		{
			s.AppendLine($@"
update nsi.{misRefbookCode} as dest_table
set {field.Name} = parent_source_table.{misRefbookCode}_id
from nsi.{misRefbookCode} as source_table
    left join nsi.{foreignTableNames[field.ForeignTableName]} as {field.ForeignTableName}_{field.Id}_{suffix} on source_table.{misRefbookCode}_guid = {field.ForeignTableName}_{field.Id}_{suffix}.{misRefbookCode}_guid
	left join nsi.{foreignTableNames[field.ForeignTableName]} as ref_{field.ForeignTableName}_{field.Id}_{suffix} on {field.ForeignTableName}_{field.Id}_{suffix}.{field.Name} = ref_{field.ForeignTableName}_{field.Id}_{suffix}.{misRefbookCode}_id
    left join nsi.{misRefbookCode} as parent_source_table on ref_{field.ForeignTableName}_{field.Id}_{suffix}.{misRefbookCode}_guid = parent_source_table.{misRefbookCode}_guid
where source_table.{misRefbookCode}_id = dest_table.{misRefbookCode}_id;");
		}

		return s.ToString();
	}
	
	/// <summary>
	/// Builds an UPDATE that sets dt_end to today on mis rows whose guid is absent from the copy
	/// table and whose dt_end equals the literal in the filter.
	/// </summary>
	private string GetCloseScript(string sytadexRefbookCode,
		string sytadexVersion, 
		string misRefbookCode)
	{
		return @$"
UPDATE nsi.{misRefbookCode} AS update_table
set dt_end = CURRENT_DATE
from nsi.{misRefbookCode} as dest_table
	left join nsi.""{sytadexRefbookCode}__{sytadexVersion}"" as source_table on source_table.{misRefbookCode}_guid = dest_table.{misRefbookCode}_guid
where source_table.{misRefbookCode}_guid is null
    and dest_table.dt_end = '2222-01-01'
	and update_table.{misRefbookCode}_guid = dest_table.{misRefbookCode}_guid;";
	}
	
	/// <summary>
	/// Recreates the copy table "{refbookCode}__{version}" with one column per field and hands it
	/// to the database owner.
	/// </summary>
	private async Task CreateTableAsync(string refbookCode,
		string prepareRefbookCode,
		string version,
		IEnumerable<RefbookVersionFieldEntity> fields,
		CancellationToken cancellationToken = default)
	{
		var columns = new List<string>();
		foreach (var refbookVersionFieldEntity in fields)
		{
			// DataType is written verbatim as the SQL column type.
			var column = $"{refbookVersionFieldEntity.Name} {refbookVersionFieldEntity.DataType}";
			columns.Add(column);
		}

		var owner = _context.GetDataBaseOwner(cancellationToken);
		
		// Dropping first lets a repeated download of the same version rebuild the table from
		// scratch; the quoted name is needed because of the dot in the version.
		var createSql = @$"
drop table if exists nsi.""{refbookCode}__{version}"";

CREATE TABLE nsi.""{refbookCode}__{version}"" (
    {string.Join(",\n", columns)}
);

alter table nsi.""{refbookCode}__{version}"" owner to {owner};";
		
		await _context.Database.ExecuteSqlRawAsync(createSql, cancellationToken);
	}

	private async Task LoadDataAsync(
		HttpClient httpClient,
		string refbookCode,
		string prepareRefbookCode,
		string version,
		IEnumerable<RefbookVersionFieldEntity> fields,
		CancellationToken cancellationToken = default)
	{
		// Column order fixed here is used both for the INSERT header and for the values of every
		// row.
		var columns = new (string Name, string Type)[fields.Count()];
		var i = 0;
		foreach (var refbookVersionFieldEntity in fields)
		{
			columns[i] = (Name: refbookVersionFieldEntity.Name, refbookVersionFieldEntity.DataType);
			i++;
		}
		
		var insertHeader = $"INSERT INTO nsi.\"{refbookCode}__{version}\"({string.Join(",", columns.Select(x => x.Name))}) VALUES ";

		// Starting total at int.MaxValue forces the first request, after which the response
		// TotalCount replaces it; e.g. 1200 rows load as pages of 500, 500 and 200, and the loop
		// stops at 1200.
		var total = int.MaxValue;
		var loadedCount = 0;
		var page = 0;
		while (loadedCount < total)
		{
			page++;
			var urlFields = $"misRefbook/{prepareRefbookCode}/version/{version}/data/view?pageNumber={page}&pageSize=500";
			var requestFields = new HttpRequestMessage(HttpMethod.Get, urlFields);
				
			var responseFields = await httpClient.SendAsync(requestFields, cancellationToken);
			var loadingRefbookFields = await responseFields.Content.ReadFromJsonAsync<PageList<RefbookVersionDataItemView>>(cancellationToken);

			total = loadingRefbookFields.Page.TotalCount;

			var loadingRefbookRows = new List<string>();
			var parameters = new List<object>();
			
			// Names are compared without underscores and case, e.g. "dt_beg" becomes "dtbeg".
			var prepareColumns = columns.Select(x => x.Name.Replace("_", "").ToLower()).ToList();
			
			foreach (var item in loadingRefbookFields.Items)
			{
				var fieldValuesDictionary = new Dictionary<string, object?>();
				
				foreach (var column in prepareColumns)
				{
					// Keys "id" and "guid" map to "{code}_id" and "{code}_guid", "begin" and "end"
					// map to dt_beg and dt_end, and any other key matches a column whose
					// normalized name equals its own.
					var pair = item.Extensions.FirstOrDefault(x =>
						(x.Key == "id" && column == (prepareRefbookCode + "_id").Replace("_", "").ToLower()) ||
						(x.Key == "guid" && column == (prepareRefbookCode + "_guid").Replace("_", "").ToLower()) ||
						(x.Key == "begin" && column == "dtbeg") ||
						(x.Key == "end" && column == "dtend") ||
						(column == x.Key.Replace("_", "").ToLower()));
					
					// With no match the default pair has a null key and value, so the column is
					// stored under its own name with null; two columns matching one key make Add
					// throw ArgumentException.
					fieldValuesDictionary.Add(pair.Key ?? column, pair.Value != null ? pair.Value : null);
				}

				var rowFieldValues = new List<string>();
				// The values follow the order in which they were added, which must match the
				// header column order.
				foreach (var fieldValue in fieldValuesDictionary)
				{
					var value = fieldValue.Value;
					if (value is null)
					{
						rowFieldValues.Add("null");
					}
					else
					{
						// Placeholders {n} become parameters in ExecuteSqlRawAsync; the list is
						// new for each page, so a page of 2 rows with 3 non-null values each uses
						// {0} to {5}.
						rowFieldValues.Add($"{{{parameters.Count}}}");
						// Values are sent as text with an unknown type, leaving the conversion to
						// the target column type to PostgreSQL.
						parameters.Add(new NpgsqlParameter
						{
							Value = value.ToString(),
							NpgsqlDbType = NpgsqlDbType.Unknown
						});
					}
				}
				loadingRefbookRows.Add($"({string.Join(", ", rowFieldValues)})");
			}

			loadedCount += loadingRefbookRows.Count;
			if (loadingRefbookRows.Count > 0)
			{
				// Each non-empty page becomes one multi-row INSERT; an empty page issues no SQL.
				var cmd = $"{insertHeader} {string.Join(",", loadingRefbookRows)}";
				await _context.Database.ExecuteSqlRawAsync(cmd, parameters, cancellationToken);
			}
		}
	}

	/// <summary>
	/// Replicates only when the just-loaded version is the newest for its refbook; loading 1.3
	/// while 2.0 exists returns at once.
	/// </summary>
	private async Task ReplicateRefbookDataAsync(RefbookVersionEntity refbookVersion,
		NsiApplicationInitNsiSytadexDataSourceOptions dataSource,
		CancellationToken cancellationToken = default)
	{
		var lastVersion = await _context.RefbookVersions
			.Include(x => x.Refbook)
			.Where(x => x.RefbookId == refbookVersion.RefbookId)
			.OrderByDescending(x => x.Major * 100000L + x.Minor)
			.FirstOrDefaultAsync();

		if (lastVersion.Id != refbookVersion.Id)
		{
			return;
		}
		
		//Получить список протоколов с поставкой данных в справочник
		var runEventsFilter = JsonSerializer.Serialize(new object[]
		{
			new Dictionary<string, object> { ["!t"] = "RefbookLastVersionSuccessDownloadProtocolRunEvent" },
			new Dictionary<string, object> { ["RefbookCode"] = refbookVersion.Refbook.Code },
			new Dictionary<string, object> { ["Disabled"] = false }
		});
		// jsonb containment on an array requires each of the three single-key objects to be
		// contained in some element of RunEvents.
		var protocolIds = _context.Protocols.FromSqlRaw(@"
select *
from nsi_service.protocol
where data->'RunEvents'@>{0}::jsonb", runEventsFilter)
			.Select(x=>x.Id)
			.ToList();

		// Matching protocols take precedence; the dynamic unload is used only when none are found.
		if (protocolIds.Count > 0)
		{
			await ReplicateRefbookDataByProtocolsAsync(protocolIds);
		}
		else
		{
			await ReplicateRefbookDataByDynamicAsync(lastVersion, dataSource);
		}
	}

	/// <summary>
	/// Queues each protocol in turn, with empty context and file dictionaries and null as the
	/// fourth argument.
	/// </summary>
	private async Task ReplicateRefbookDataByProtocolsAsync(List<int> protocolIds, CancellationToken cancellationToken = default)
	{
		foreach (var protocolId in protocolIds)
		{
			var protocolContextByCode = new Dictionary<string, ProtocolValueContextBase>();

			var formFilesByCode = new Dictionary<string, FormFileOpenReadStream>();
			
			await _protocolService.QueueExecuteAsync(protocolId, 
				protocolContextByCode, 
				formFilesByCode, 
				null, 
				cancellationToken);
		}
	}

	/// <summary>
	/// Queues an unload of this version only when a mis refbook exists under the code with its
	/// suffix removed.
	/// </summary>
	private async Task ReplicateRefbookDataByDynamicAsync(RefbookVersionEntity lastVersion,
		NsiApplicationInitNsiSytadexDataSourceOptions dataSource, 
		CancellationToken cancellationToken = default)
	{
		var misRefbookCode = lastVersion.Refbook.Code.Replace($"_{dataSource.Suffix}", string.Empty);

		if (await _context.Refbooks.FirstOrDefaultAsync(x => 
			    x.Code == misRefbookCode &&
			    x.RefbookType.Name == "mis",
			    cancellationToken) != null)
		{
			await QueueUnloadToMisAsync(lastVersion.Refbook.Code,
				new QueueSytadexRefbookVersionUnloadToMisRequest
				{
					Version = $"{lastVersion.Major}.{lastVersion.Minor}"
				},
				cancellationToken);
		}
	}
}
