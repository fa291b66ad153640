/*
 * Manages versioned export packages of reference books ("refbooks") per package group. It covers
 * filtered listing, a preview of change counts, queued generation of a zip holding one XML
 * document, deletion of the newest package, and opening a package file for download. Preview and
 * generation follow the same rule: the first package of a group takes every row of each refbook
 * table, and later packages take only keys changed in nsi_service.audit_log since the previous
 * package's CreateDate, reduced to each key's last action. GenerateAsync, DeleteAsync and
 * DownloadAsync each build the file name "{group name}_{version}.zip" under PackageDirectory the
 * same way, so the three must stay in step.
 */
using AutoMapper;
using Sytadex.Mis.Core.Common.Exceptions;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Service.QueueTask;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto.ExportPackage;
using Sytadex.Nsi.Dto.Refbook;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Serilog;
using ILogger = Serilog.ILogger;
using System.Text;

namespace Sytadex.Nsi.Application.Service;

/// <summary>
/// Derives from ListService, whose PageListAsync pages and maps the filtered query for
/// ListViewAsync; the mapper is only passed on to the base.
/// </summary>
public class ExportPackageService : ListService
{
	private readonly NsiDbContext _context;
	private readonly QueueTaskService _queueTaskService;
	/// <summary>
	/// Supplies PackageDirectory, the folder where package zips are written, deleted and opened.
	/// </summary>
	private readonly NsiApplicationInitOptions _nsiApplicationInitOptions;
	private readonly ILogger _logger;

	public ExportPackageService(NsiDbContext context, QueueTaskService queueTaskService, NsiApplicationInitOptions nsiApplicationInitOptions, IMapper mapper, ILogger logger) : base(mapper)
	{
		_context = context;
		_nsiApplicationInitOptions = nsiApplicationInitOptions;
		_logger = logger;
		_queueTaskService = queueTaskService;
	}

	/// <summary>
	/// The group is included so the group name filter and the mapping to ExportPackageView can read
	/// it; FilterListQuery narrows the query before paging.
	/// </summary>
	public async Task<object> ListViewAsync(ExportPackageRequest exportPackageRequest, CancellationToken cancellationToken)
	{
		IQueryable<ExportPackageEntity> queryItems = _context.ExportPackages.AsQueryable()
			.Include(x => x.ExportPackageGroup);
		IQueryable<ExportPackageEntity> query = FilterListQuery(queryItems, exportPackageRequest);
		return await PageListAsync<ExportPackageView, ExportPackageEntity>(query, exportPackageRequest, cancellationToken);
	}

	public async Task<ExportPackageGeneratePreview> PreviewGenerateAsync(ExportPackageGeneratePreviewRequest exportPackageGeneratePreviewRequest, CancellationToken cancellationToken = default)
	{
		// The newest package of the group by CreateDate picks the mode: with none, whole tables
		// are counted; otherwise only audit changes since its CreateDate are counted.
		ExportPackageEntity? previousPackage = await _context.ExportPackages
			.Where(x => x.ExportPackageGroupId == exportPackageGeneratePreviewRequest.ExportPackageGroupId)
			.OrderByDescending(x => x.CreateDate)
			.FirstOrDefaultAsync(cancellationToken);

		ExportPackageGeneratePreview exportPackageGeneratePreview = new ExportPackageGeneratePreview();
		exportPackageGeneratePreview.Refbooks = new List<ExportPackageGeneratePreviewRefbook>();

		// Takes the refbooks assigned to the group; if the group has none, every refbook of type
		// "mis" is previewed instead, whereas GenerateAsync takes its codes from the caller.
		List<RefbookEntity> refbooks = await _context.ExportPackageGroupRefbooks
			.Where(x => x.ExportPackageGroupId == exportPackageGeneratePreviewRequest.ExportPackageGroupId)
			.Select(x => x.Refbook)
			.OrderBy(x => x.Id)
			.ToListAsync();
		if (refbooks.Count == 0)
		{
			refbooks = await _context.Refbooks
				.Where(x => x.RefbookType.Name == "mis")
				.OrderBy(x => x.Id)
				.ToListAsync();
		}

		// Для первого формирования пакета справочников информация о количестве записей собирается из всего справочника
		if (previousPackage == null)
		{
			foreach (RefbookEntity misRefbook in refbooks)
			{
				ExportPackageGeneratePreviewRefbook exportPackageGeneratePreviewRefbook = new ExportPackageGeneratePreviewRefbook();
				exportPackageGeneratePreviewRefbook.RefbookCode = misRefbook.Code;
				exportPackageGeneratePreviewRefbook.RefbookName = misRefbook.Name;

				// The refbook code is also its table name in schema nsi; refbooks whose table has
				// no rows are left out of the preview.
				int insertCount = _context.RawSqlQuery("select count(*) from nsi." + QuoteIdentifier(misRefbook.Code), x => x.GetInt32(0), cancellationToken).FirstOrDefault();
				exportPackageGeneratePreviewRefbook.InsertCount = insertCount;
				if (exportPackageGeneratePreviewRefbook.InsertCount > 0)
				{
					exportPackageGeneratePreview.Refbooks.Add(exportPackageGeneratePreviewRefbook);
				}
			}
		}
		else
		{
			foreach (RefbookEntity misRefbook in refbooks)
			{
				ExportPackageGeneratePreviewRefbook exportPackageGeneratePreviewRefbook = new ExportPackageGeneratePreviewRefbook();
				exportPackageGeneratePreviewRefbook.RefbookCode = misRefbook.Code;
				exportPackageGeneratePreviewRefbook.RefbookName = misRefbook.Name;

				string sql = $@"
select
	count(*) as count,
	right(tmp.actions, 1) as action
from (
	select table_pk, string_agg(action, ', ' order by audit_log_id) as actions
	from nsi_service.audit_log al 
	where al.table_name = {QuoteLiteral(misRefbook.Code)} 
		and ts_change >= to_timestamp('{previousPackage.CreateDate.ToString("dd.MM.yyyy HH:mm:ss zzz")}','DD.MM.YYYY HH24:MI:SS ZZZ')::timestamptz
	group by table_pk
	order by table_pk
) tmp
where tmp.actions not like 'I%D'
group by right(tmp.actions, 1);";
				_logger.Information(sql);

				var refbookExportPackageAuditLogResults = _context
					.RawSqlQuery(sql, x => new { Count = x.GetInt32(0), Action = x.GetString(1) })
					.ToList();

				// An action absent from the result counts as zero, and the refbook is listed only
				// if at least one of the three counts is positive.
				exportPackageGeneratePreviewRefbook.InsertCount = refbookExportPackageAuditLogResults.FirstOrDefault(x => x.Action == "I")?.Count ?? 0;
				exportPackageGeneratePreviewRefbook.UpdateCount = refbookExportPackageAuditLogResults.FirstOrDefault(x => x.Action == "U")?.Count ?? 0;
				exportPackageGeneratePreviewRefbook.DeleteCount = refbookExportPackageAuditLogResults.FirstOrDefault(x => x.Action == "D")?.Count ?? 0;

				if (exportPackageGeneratePreviewRefbook.InsertCount > 0 || exportPackageGeneratePreviewRefbook.UpdateCount > 0 || exportPackageGeneratePreviewRefbook.DeleteCount > 0)
				{
					exportPackageGeneratePreview.Refbooks.Add(exportPackageGeneratePreviewRefbook);
				}
			}
		}

		return exportPackageGeneratePreview;
	}

	/// <summary>
	/// The task row is saved before QueueTaskService.RunAsync receives it, and the Guid returned
	/// here is whatever RunAsync returns; no generation happens in this method.
	/// </summary>
	public async Task<Guid> QueueGenerateAsync(ExportPackageGenerateRequest exportPackageGenerateRequest, CancellationToken cancellationToken = default)
	{
		QueueTaskExportPackageGenerateContext queueTaskExportPackageGenerateContext = new QueueTaskExportPackageGenerateContext(
			exportPackageGenerateRequest.ExportPackageGroupId,
			exportPackageGenerateRequest.RefbookCodes
		);

		QueueTaskEntity queueTask = QueueTaskEntity.New(QueueTaskTypeEnum.ExportPackageGenerate, "Формирование пакета справочников", queueTaskExportPackageGenerateContext);
		await _context.QueueTasks.AddAsync(queueTask, cancellationToken);
		await _context.SaveChangesAsync(cancellationToken);

		return await _queueTaskService.RunAsync(queueTask, cancellationToken);
	}

	/// <summary>
	/// All work runs in one transaction: the new package row is saved only after the whole zip is
	/// written, and any exception clears tracked changes, rolls back and rethrows, so a failed run
	/// adds no package row.
	/// </summary>
	public async Task GenerateAsync(int exportPackageGroupId, List<string> refbookCodes, CancellationToken cancellationToken = default)
	{
		IDbContextTransaction transaction = await _context.Database.BeginTransactionAsync(cancellationToken);
		try
		{
			ExportPackageGroupEntity? packageGroup = await _context.ExportPackageGroups
				.FirstOrDefaultAsync(x => x.Id == exportPackageGroupId, cancellationToken);

			ExportPackageEntity? previousPackage = await _context.ExportPackages
				.Where(x => x.ExportPackageGroupId == exportPackageGroupId)
				.OrderByDescending(x => x.CreateDate)
				.FirstOrDefaultAsync(cancellationToken);

			// The version is one more than the group's newest package, e.g. 3 gives 4, and the
			// first is 1; this CreateDate becomes the cutoff from which the next package reads
			// audit changes.
			ExportPackageEntity exportPackage = new ExportPackageEntity
			{
				ExportPackageGroupId = exportPackageGroupId,
				Version = previousPackage == null ? 1 : previousPackage.Version + 1,
				CreateDate = DateTimeOffset.Now
			};
			await _context.ExportPackages.AddAsync(exportPackage, cancellationToken);

			// Only requested codes that belong to a "mis" refbook are exported; any other code
			// produces no element.
			List<RefbookEntity> refbooks = await _context.Refbooks
				.Where(x => x.RefbookType.Name == "mis" && refbookCodes.Contains(x.Code))
				.OrderBy(x => x.Id)
				.ToListAsync(cancellationToken);

			// The existing file is removed first because ZipArchiveMode.Create opens the path with
			// FileMode.CreateNew, which fails on an existing file.
			string fileName = $"{packageGroup.Name}_{exportPackage.Version}";
			string filePath = Path.Combine(_nsiApplicationInitOptions.PackageDirectory, fileName) + ".zip";
			if (!Directory.Exists(_nsiApplicationInitOptions.PackageDirectory))
			{
				Directory.CreateDirectory(_nsiApplicationInitOptions.PackageDirectory);
			}

			if (File.Exists(filePath))
			{
				File.Delete(filePath);
			}

			using (ZipArchive archive = ZipFile.Open(filePath, ZipArchiveMode.Create))
			{
				// The single XML entry is named like the zip; its root main holds group, version,
				// createDate and then one element per refbook inside refbooks.
				ZipArchiveEntry entry = archive.CreateEntry(fileName + ".xml");
				using (Stream entryStream = entry.Open())
				{
					using (XmlWriter xmlWriter = XmlWriter.Create(entryStream))
					{
						xmlWriter.WriteStartElement("main");

						// Группа
						xmlWriter.WriteStartElement("group");
						xmlWriter.WriteString(packageGroup.Name);
						xmlWriter.WriteEndElement();

						// Версия пакета
						xmlWriter.WriteStartElement("version");
						xmlWriter.WriteString(exportPackage.Version.ToString());
						xmlWriter.WriteEndElement();

						// Дата создания версии пакета
						xmlWriter.WriteStartElement("createDate");
						xmlWriter.WriteString(exportPackage.CreateDate.ToString("dd.MM.yyyy HH:mm:ss"));
						xmlWriter.WriteEndElement();

						xmlWriter.WriteStartElement("refbooks");
						foreach (RefbookEntity misRefbook in refbooks)
						{
							try
							{
								// Each refbook element is named by its code. Its latest version is
								// the one with the largest Major*100000+Minor, e.g. 2.3 ranks as
								// 200003 above 1.99999 at 199999, and that version supplies both
								// the field list and the meta entries.
								xmlWriter.WriteStartElement(misRefbook.Code);

								// Получение последней версии справочника
								RefbookVersionEntity lastRefbookVersion = await _context.RefbookVersions
									.Where(x => x.Refbook.Id == misRefbook.Id)
									.OrderByDescending(x => x.Major * 100_000L + x.Minor)
									.FirstOrDefaultAsync(cancellationToken);

								// Получение списка полей из последней версии справочника
								List<RefbookVersionFieldEntity> refbookVersionFields = await _context.RefbookVersionFields
									.Where(x => x.RefbookVersionId == lastRefbookVersion.Id)
									.ToListAsync(cancellationToken);

								List<RefbookVersionMetaEntity> refbookVersionMetaEntities = await _context.RefbookVersionMetas
									.Where(x => x.RefbookVersionId == lastRefbookVersion.Id)
									.ToListAsync(cancellationToken);

								// Fields with a ForeignTableName are foreign keys: both queries
								// join the referenced table and export its _guid column under the
								// field name with "_id" replaced, e.g. region_id pointing at
								// region yields tmp_0.region_guid as region_guid.
								List<(string ForeignTableName, string Name)> foreigns = refbookVersionFields
									.Where(x => !string.IsNullOrWhiteSpace(x.ForeignTableName))
									.Select(x => (x.ForeignTableName, x.Name))
									.ToList();

								// Attributes go before any entry child, since XmlWriter accepts
								// attributes only while the start tag is still open.
								xmlWriter.WriteAttributeString("version", $"{lastRefbookVersion.Major}.{lastRefbookVersion.Minor}");
								foreach (RefbookVersionMetaEntity refbookVersionMetaEntity in refbookVersionMetaEntities)
								{
									// Записывает значения аттрибутов для заполнения "Признак импортированного справочника"
									if (refbookVersionMetaEntity.Type == "Федеральный справочник источник")
									{
										// The meta value is stored as bytes and is written as
										// UTF-8 text.
										xmlWriter.WriteAttributeString("sourceFederalRefbook", Encoding.UTF8.GetString(refbookVersionMetaEntity.Value));
									}
								}

								string sql;

								// Для первого формирования пакета справочников в sql.command выводятся все записи
								if (previousPackage == null)
								{
									// Full export: every row is emitted with action I, followed by
									// the version's fields from source_table and then the foreign
									// guid columns; the separating comma is added only when
									// foreign keys exist.
									sql = $@"
select
    'I' as action,
    {string.Join(",", refbookVersionFields.Select(x => "source_table." + QuoteIdentifier(x.Name)))}
    {(foreigns.Count > 0 ? "," : string.Empty)}
    {string.Join(",", foreigns.Select((x, i) => $"tmp_{i}.{QuoteIdentifier(x.ForeignTableName + "_guid")} as {QuoteIdentifier(x.Name.Replace("_id", "_guid"))}"))}
from nsi.{QuoteIdentifier(misRefbook.Code)} as source_table
    {string.Join("\n", foreigns.Select((x, i) => $"left join nsi.{QuoteIdentifier(x.ForeignTableName)} as tmp_{i} on source_table.{QuoteIdentifier(x.Name)} = tmp_{i}.{QuoteIdentifier(x.ForeignTableName + "_id")}"))}
";
								}
								// Для 2-го и последующих формирований пакета справочников в sql.command выводятся только добавленные, измененные или удаленные записи
								else
								{
									// The refbook's own _id and _guid columns are left out here
									// because the second query takes them from refbook_action, so
									// deleted rows, which find no match in source_table, still
									// carry their id and guid while the other columns are null.
									List<RefbookVersionFieldEntity> refbookVersionFieldsNoId = refbookVersionFields
										.Where(x => !(x.Name == misRefbook.Code + "_id") && !(x.Name == misRefbook.Code + "_guid"))
										.ToList();
									// The temp table keeps each key's last action using the same
									// I...D exclusion as the preview, with the row guid read from
									// original_data for deletes and from new_data otherwise. The
									// select then left joins current rows and foreign tables, and
									// the temp table is dropped at the end of the same command.
									sql = $@"
create temp table refbook_action as
select
	tmp.table_pk, tmp.table_pk_guid, right(tmp.actions, 1) as action
from (
	select
        table_pk,  
		case 
			when action = 'D' then (json(original_data)->>{QuoteLiteral(misRefbook.Code + "_guid")})::uuid
			else (json(new_data)->>{QuoteLiteral(misRefbook.Code + "_guid")})::uuid
		end as table_pk_guid,
		string_agg(action, ', ' order by audit_log_id) as actions
	from nsi_service.audit_log al 
	where al.table_name = {QuoteLiteral(misRefbook.Code)} 
		and ts_change >= to_timestamp('{previousPackage.CreateDate.ToString("dd.MM.yyyy HH:mm:ss zzz")}','DD.MM.YYYY HH24:MI:SS ZZZ')::timestamptz
	group by 
		table_pk, 
		case 
			when action = 'D' then (json(original_data)->>{QuoteLiteral(misRefbook.Code + "_guid")})::uuid
			else (json(new_data)->>{QuoteLiteral(misRefbook.Code + "_guid")})::uuid
		end
	order by table_pk
) tmp
where tmp.actions not like 'I%D';

select 
	refbook_action.action,
	refbook_action.table_pk as {QuoteIdentifier(misRefbook.Code + "_id")},
	refbook_action.table_pk_guid as {QuoteIdentifier(misRefbook.Code + "_guid")},
    {string.Join(",", refbookVersionFieldsNoId.Select(x => "source_table." + QuoteIdentifier(x.Name)))}
    {(foreigns.Count > 0 ? "," : string.Empty)}
	{string.Join(",", foreigns.Select((x, i) => $"tmp_{i}.{QuoteIdentifier(x.ForeignTableName + "_guid")} as {QuoteIdentifier(x.Name.Replace("_id", "_guid"))}"))}
from refbook_action
	left join nsi.{QuoteIdentifier(misRefbook.Code)} source_table on source_table.{QuoteIdentifier(misRefbook.Code + "_id")} = refbook_action.table_pk
    {string.Join("\n", foreigns.Select((x, i) => $"left join nsi.{QuoteIdentifier(x.ForeignTableName)} tmp_{i} on source_table.{QuoteIdentifier(x.Name)} = tmp_{i}.{QuoteIdentifier(x.ForeignTableName + "_id")}"))};

drop table refbook_action;
";
								}

								// Получение и запись данных справочника в XML.
								using (DbCommand command = _context.Database.GetDbConnection().CreateCommand())
								{
									// Cancelling the token cancels the running database command.
									cancellationToken.Register(() => command.Cancel());
									command.CommandText = sql;
									command.CommandType = CommandType.Text;

									// The raw command uses EF's underlying connection, which has
									// to be open before ExecuteReader.
									_context.Database.OpenConnection();

									using (DbDataReader reader = command.ExecuteReader())
									{
										// Column names, read once, become the child element names
										// of every entry.
										List<string> fieldNames = new List<string>();
										for (int i = 0; i < reader.FieldCount; i++)
										{
											fieldNames.Add(reader.GetName(i));
										}

										while (reader.Read())
										{
											xmlWriter.WriteStartElement("entry");
											for (int i = 0; i < reader.FieldCount; i++)
											{
												string fieldName = fieldNames[i];
												// Only a first column named action becomes the op
												// attribute; both queries select it first, so it is
												// written before any child element.
												if (fieldName == "action" && i == 0)
												{
													xmlWriter.WriteAttributeString("op", reader.GetString(i));
													continue;
												}

												xmlWriter.WriteStartElement(fieldName);
												if (!reader.IsDBNull(i))
												{
													string dataTypeName = reader.GetDataTypeName(i);
													// Values are formatted by database type name: uuid
													// as text, date as dd.MM.yyyy, timestamp as
													// dd.MM.yyyy HH:mm:ss, and anything else through
													// XmlWriter.WriteValue; a null column still yields
													// an empty element.
													switch (dataTypeName)
													{
														case "uuid":
															Guid uuid = (Guid)reader.GetValue(i);
															xmlWriter.WriteValue(uuid.ToString());
															break;
														case "date":
															DateTime date = reader.GetDateTime(i);
															xmlWriter.WriteValue(date.ToString("dd.MM.yyyy"));
															break;
														case "timestamp":
															DateTime timestamp = reader.GetDateTime(i);
															xmlWriter.WriteValue(timestamp.ToString("dd.MM.yyyy HH:mm:ss"));
															break;
														default:
															object value = reader.GetValue(i);
															xmlWriter.WriteValue(value);
															break;
													}
												}

												xmlWriter.WriteEndElement();
											}

											xmlWriter.WriteEndElement();
										}
									}
								}

								xmlWriter.WriteEndElement();
							}
							catch (Exception ex)
							{
								_logger.Error(ex, ex.Message);
								// The wrapped exception names the refbook code and reaches the
								// outer catch, which rolls the transaction back.
								throw new Exception($"Ошибка экпорта справочника {misRefbook.Code}. {ex.Message}", ex);
							}
						}

						xmlWriter.WriteEndElement();
						xmlWriter.WriteEndElement();
					}
				}
			}

			// Saving here inserts the package row added earlier, and the commit follows only after
			// the zip is closed.
			await _context.SaveChangesAsync();
			transaction.Commit();
		}
		catch (Exception)
		{
			// Clearing the tracker discards the pending package so a later SaveChanges on this
			// context does not insert it.
			_context.ChangeTracker.Clear();
			transaction.Rollback();
			throw;
		}
		finally
		{
			transaction?.Dispose();
		}
	}

	public async Task DeleteAsync(int exportPackageId, CancellationToken cancellationToken)
	{
		ExportPackageEntity exportPackageEntity = await _context.ExportPackages
			.Include(x => x.ExportPackageGroup)
			.FirstOrDefaultAsync(x => x.Id == exportPackageId);

		// Only the highest version of a group may be removed; the next GenerateAsync then reuses
		// its number and file name, e.g. deleting 4 of 4 makes the next package 4 again.
		bool isExistLaterVersion = _context.ExportPackages.Any(x => x.Id != exportPackageEntity.Id && x.ExportPackageGroupId == exportPackageEntity.ExportPackageGroupId && x.Version > exportPackageEntity.Version);
		if (isExistLaterVersion)
		{
			throw new DomainException("Возможно удалять только последний пакет в группе.");
		}

		_context.ExportPackages.Remove(exportPackageEntity);
		// The row is deleted before the file; a missing file does not stop the deletion.
		await _context.SaveChangesAsync(cancellationToken);

		string fileName = $"{exportPackageEntity.ExportPackageGroup.Name}_{exportPackageEntity.Version}";
		string filePath = Path.Combine(_nsiApplicationInitOptions.PackageDirectory, fileName) + ".zip";
		if (File.Exists(filePath))
		{
			File.Delete(filePath);
		}
	}

	/// <summary>
	/// Wraps a PostgreSQL identifier in double quotes and doubles inner ones, e.g. a"b becomes
	/// "a""b".
	/// </summary>
	private static string QuoteIdentifier(string name)
	{
		return "\"" + name.Replace("\"", "\"\"") + "\"";
	}

	/// <summary>
	/// Wraps a string literal in single quotes and doubles inner ones, e.g. it's becomes 'it''s'.
	/// </summary>
	private static string QuoteLiteral(string value)
	{
		return "'" + value.Replace("'", "''") + "'";
	}

	/// <summary>
	/// Each filter applies only when set and they combine with AND; the group name and Term use
	/// case-insensitive substring matches, Term against the version as text, e.g. Term 1 matches
	/// versions 1, 10 and 21.
	/// </summary>
	private IQueryable<ExportPackageEntity> FilterListQuery(IQueryable<ExportPackageEntity> queryItems, ExportPackageRequest exportPackageRequest)
	{
		if (exportPackageRequest.ExportPackageGroupId.HasValue)
		{
			queryItems = queryItems.Where(x => x.ExportPackageGroupId == exportPackageRequest.ExportPackageGroupId);
		}

		if (exportPackageRequest.VersionMoreThan.HasValue)
		{
			queryItems = queryItems.Where(x => x.Version > exportPackageRequest.VersionMoreThan);
		}

		if (!string.IsNullOrWhiteSpace(exportPackageRequest.ExportPackageGroupName))
		{
			queryItems = queryItems.Where(x => EF.Functions.ILike(x.ExportPackageGroup.Name, string.Format("%{0}%", exportPackageRequest.ExportPackageGroupName)));
		}
		if (!string.IsNullOrWhiteSpace(exportPackageRequest.Term))
		{
			queryItems = queryItems.Where(x => EF.Functions.ILike(x.Version.ToString(), $"%{exportPackageRequest.Term}%"));
		}

		return queryItems;
	}

	/// <summary>
	/// Rebuilds the file name used by GenerateAsync and opens the file for reading; disposing the
	/// returned stream is left to the caller.
	/// </summary>
	public async Task<ExportPackageDownloadResponse> DownloadAsync(ExportPackageDownloadRequest exportPackageDownloadRequest, CancellationToken cancellationToken)
	{
		ExportPackageEntity exportPackageEntity = await _context.ExportPackages
			.Include(x => x.ExportPackageGroup)
			.FirstOrDefaultAsync(x => x.Id == exportPackageDownloadRequest.ExportPackageId, cancellationToken);

		ExportPackageDownloadResponse exportPackageDownloadResponse = new ExportPackageDownloadResponse();
		exportPackageDownloadResponse.FileName = $"{exportPackageEntity.ExportPackageGroup.Name}_{exportPackageEntity.Version}.zip";
		string filePath = Path.Combine(_nsiApplicationInitOptions.PackageDirectory, exportPackageDownloadResponse.FileName);
		exportPackageDownloadResponse.File = File.OpenRead(filePath);

		return exportPackageDownloadResponse;
	}
}
