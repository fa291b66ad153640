/*
 * Downloads the current version of a Rosstat open-data reference book and turns it into a
 * versioned table in the nsi schema. The queued entry point stores a queue task, which
 * QueueTaskService then runs. The download itself fetches the reference book's HTML page and finds
 * the structure and data CSV links in it. It reads the version numbers from timestamps in those
 * links and writes a version record with one text field per structure row. It then creates the
 * target and temp tables, bulk-inserts the data CSV through the temp table, and removes old
 * versions, all in one database transaction. After commit it queues the protocols bound to this
 * book's last-version event.
 */
using CsvHelper;
using CsvHelper.Configuration;
using Sytadex.Nsi.Application.Protocol.Values;
using Sytadex.Nsi.Application.Service.Protocol;
using Sytadex.Nsi.Application.Service.QueueTask;
using Sytadex.Nsi.Application.Service.Refbook;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto.Refbook;
using Microsoft.EntityFrameworkCore;
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using AutoMapper;
using System.Data;

namespace Sytadex.Nsi.Application.Service.Rosstat;

/// <summary>
/// Загрузка и обработка справочников Росстат
/// </summary>
public class RosstatRefbookVersionService(
	NsiDbContext context,
	IMapper mapper,
	IHttpClientFactory httpClientFactory,
	ProtocolService protocolService,
	QueueTaskService queueTaskService)
{
	private readonly NsiDbContext _context = context;
	private readonly IHttpClientFactory _httpClientFactory = httpClientFactory;
	private readonly ProtocolService _protocolService = protocolService;
	private readonly QueueTaskService _queueTaskService = queueTaskService;
	#region Download

	/// <summary>
	/// Загрузка текущей версии справочника Росстат
	/// </summary>
	public async Task<Guid> QueueDownloadRefbookVersionAsync(
		string refbookCode,
		CancellationToken cancellationToken = default)
	{
		// The queue task stores only the reference book code, so a task that is run later must
		// resolve everything else from that code.
		var queueTaskContext = new QueueTaskRosstatRefbookVersionDownloadContext(refbookCode);

		var queueTask = QueueTaskEntity.New(
			Domain.Entities.QueueTaskTypeEnum.RosstatRefbookVersionDownload,
			$"Загрузка Росстат справочника '{refbookCode}' последней версии",
			queueTaskContext);

		// The task row is saved before RunAsync so it already exists in the database when the
		// queue service picks it up; the returned Guid comes from RunAsync.
		await _context.QueueTasks.AddAsync(queueTask, cancellationToken);
		await _context.SaveChangesAsync(cancellationToken);

		return await _queueTaskService.RunAsync(queueTask, cancellationToken);
	}

	/// <summary>
	/// Загрузка текущей версии справочника Росстат
	/// </summary>
	public async Task DownloadRefbookVersionAsync(
		string refbookCode,
		CancellationToken cancellationToken = default)
	{
		// Every database step below runs inside this transaction: the version row, both CREATE
		// TABLEs, the inserts, the temp table drop and old-version removal. Any exception rolls
		// back all of it, and the temp directory is deleted either way.
		using var transaction = _context.Database.BeginTransaction();
		// A per-code folder under the system temp path holds the downloaded structure and data CSV
		// files until the finally block removes it.
		var tempRosstatPath = Path.Combine(Path.GetTempPath(), refbookCode);

		try
		{
			if (!Directory.Exists(tempRosstatPath))
			{
				Directory.CreateDirectory(tempRosstatPath);
			}

			// Example: "rosstat_7708234640_oktmo" becomes "opendata/7708234640-oktmo". It is a
			// relative URI, resolved against the BaseAddress of the "NsiRosstat" named client.
			string requestUri = $"opendata/{refbookCode.Replace("rosstat_", "").Replace("_", "-")}";

			HttpRequestMessage requestMessage = new HttpRequestMessage
			{
				Method = HttpMethod.Get,
				RequestUri = new Uri(requestUri, UriKind.RelativeOrAbsolute)
			};

			using var rosstatHttpClient = _httpClientFactory.CreateClient("NsiRosstat");
			// The timeout has to be set here, before the first SendAsync, because HttpClient
			// rejects property changes once it has sent a request; large data files need the long
			// window.
			rosstatHttpClient.Timeout = new TimeSpan(hours: 0, minutes: 30, seconds: 0);
			var response = await rosstatHttpClient.SendAsync(
				requestMessage,
				cancellationToken);

			var userRequestResponse = await response.Content.ReadAsStringAsync(cancellationToken);
			if (response.StatusCode != HttpStatusCode.OK)
			{
				throw new Exception(
					$"Ошибка запроса к сервису Росстат." +
					$" Uri: {requestUri}" +
					$"; ResponseStatus: {response.StatusCode}" +
					$"; Content: {userRequestResponse}");
			}

			var html = await response.Content.ReadAsStringAsync(cancellationToken);

			// Поиск ссылок на структуру и на данные на странице
			var urlMatch = new Regex($"href=\"(.*{requestUri}/structure.*?)\"").Match(html);
			if (!urlMatch.Success)
			{
				throw new Exception("Не удалось определить структуру справочника");
			}

			// Absolute hrefs have the client's BaseAddress stripped so they become relative and
			// resolve against the same base as the first request.
			string structureLink = urlMatch.Groups[1].Value.Replace(rosstatHttpClient.BaseAddress.ToString(), string.Empty);
			var dataUrlMatch = new Regex($"href=\"(.*{requestUri}/data.*?)\"").Match(html);
			if (!dataUrlMatch.Success)
			{
				throw new Exception("Не удалось определить данные справочника");
			}

			string dataLink = dataUrlMatch.Groups[1].Value.Replace(rosstatHttpClient.BaseAddress.ToString(), string.Empty);

			// выделение версии из ссылки на структуру данных Rosstat
			var majorMatch = new Regex(@"(\d{8}T\d{4})").Match(dataLink);
			if (!majorMatch.Success)
			{
				throw new Exception("Не удалось определить версию справочника");
			}

			var minorMatch = new Regex(@"(\d{8}T\d{4})").Match(structureLink);
			if (!minorMatch.Success)
			{
				throw new Exception("Не удалось определить версию справочника");
			}

			// Major comes from the structure link's timestamp and minor from the data link's. The
			// T is removed and only the first 8 characters are kept, so "20240115T1030" gives
			// 20240115. The hour and minute are dropped.
			var major = Int32.Parse(minorMatch.Groups[1].Value.Replace("T", string.Empty).Replace("t", string.Empty).Substring(0, 8));
			var minor = Int32.Parse(majorMatch.Groups[1].Value.Replace("T", string.Empty).Replace("t", string.Empty).Substring(0, 8));

			// проверка, существует ли такая версия в базе
			if (await _context.RefbookVersions.AnyAsync(x => x.Refbook.Code == refbookCode && x.Major == major &&
															 x.Minor == minor, cancellationToken))
			{
				throw new Exception("Версия справочника уже загружена");
			}

			var refbook = await _context.Refbooks
				.FirstOrDefaultAsync(x => x.Code == refbookCode && x.RefbookType.Name == "rosstat", cancellationToken);

			// Создание версии справочника
			var refbookVersion = new RefbookVersionEntity
			{
				Refbook = refbook,
				Major = major,
				Minor = minor,
				CreateDate = DateTime.ParseExact(minor.ToString(), "yyyyMMdd", CultureInfo.InvariantCulture),
				PublishDate = DateTime.ParseExact(minor.ToString(), "yyyyMMdd", CultureInfo.InvariantCulture),
				Fields = []
			};

			// читаем структуру

			requestMessage = new HttpRequestMessage
			{
				Method = HttpMethod.Get,
				RequestUri = new Uri(structureLink, UriKind.RelativeOrAbsolute)
			};

			response = await rosstatHttpClient.SendAsync(requestMessage, cancellationToken);
			response.EnsureSuccessStatusCode();

			// The response is written to disk first because the encoding is decided by reading the
			// file's leading bytes before it is parsed.
			var filePath = Path.Combine(tempRosstatPath, $"structure-{refbookCode}.csv");
			using (var stream = await response.Content.ReadAsStreamAsync(cancellationToken))
			{
				using var fileStream = File.Create(filePath);
				await stream.CopyToAsync(fileStream, cancellationToken);
			}

			var encoding = DetectEncoding(filePath);

			// загружаем структуру
			using (var streamReader = new StreamReader(filePath, encoding))
			{
				using var csv = GetCsvStructureReader(streamReader, refbookCode, encoding);
				// The first Read plus ReadHeader consume the header row, so each later row
				// describes one field: column 0 is its name and column 2 its description.
				csv.Read();
				csv.ReadHeader();
				while (csv.Read())
				{
					var refbookVersionField = new RefbookVersionFieldEntity
					{
						Name = ReplaceColumnName(csv.GetField<string>(0)?.Trim('"').ToLower()),
						DataType = "text", // у всех загружаемых справочников Росстат - строковый формат
						Description = csv.GetField<string>(2)!.ToLower(),
						Note = string.Empty
					};

					refbookVersion.Fields.Add(refbookVersionField);
				}
			}

			// Saving here assigns the version Id, which RemoveOldVersions needs below, and stores
			// the field list that both tables are built from.
			await _context.RefbookVersions.AddAsync(refbookVersion, cancellationToken);
			await _context.SaveChangesAsync(cancellationToken);

			// The permanent table goes first, then the session temp table that LoadDataAsync fills
			// and then copies from.
			await CreateTableAsync(refbookCode, major, minor, refbookVersion.Fields, false, cancellationToken);
			await CreateTableAsync(refbookCode, major, minor, refbookVersion.Fields, true, cancellationToken);

			// dataLink is passed into the parameter named structureLink, so LoadDataAsync
			// downloads the data CSV.
			await LoadDataAsync(rosstatHttpClient, tempRosstatPath, dataLink, refbookCode, major, minor, refbookVersion.Fields, cancellationToken);
			await RefbookVersionService.RemoveOldVersions(_context, refbook, refbookVersion.Id, cancellationToken);
			transaction.Commit();

			// Runs only after a successful commit, so queued protocols see the new version. Its
			// own failures are swallowed inside and never undo the load.
			await QueueExecuteRelatedProtocolsAsync(refbookVersion);
		}
		catch (Exception)
		{
			transaction.Rollback();
			throw;
		}
		finally
		{
			if (Directory.Exists(tempRosstatPath))
			{
				Directory.Delete(tempRosstatPath, recursive: true);
			}
		}
	}

	/// <summary>
	/// Получение CSV reader структуры справочника
	/// </summary>
	private CsvReader GetCsvStructureReader(StreamReader streamReader, string code, Encoding encoding)
	{
		// Two reference book codes use ";" and CsvMode.NoEscape for their structure file, and
		// every other code uses ",". BadDataFound = null keeps stray quotes from raising an error.
		var formattedCode = code.Replace("rosstat_", "").Replace("_", "-");

		if (formattedCode == "7708234640-codingtable" || formattedCode == "7708234640-oktmo")
		{
			return new CsvReader(streamReader, new CsvConfiguration(CultureInfo.InvariantCulture)
			{
				Delimiter = ";",
				BadDataFound = null,
				Encoding = encoding,
				Mode = CsvMode.NoEscape
			});
		}

		return new CsvReader(streamReader, new CsvConfiguration(CultureInfo.InvariantCulture)
		{
			Delimiter = ",",
			BadDataFound = null,
			Encoding = encoding
		});
	}

	/// <summary>
	/// Определяет кодировку файла по байту объявления BOM
	/// </summary>
	private Encoding DetectEncoding(string filePath)
	{
		// The whole file is read only to inspect its first two or three bytes. With no UTF-8 or
		// UTF-16 LE byte order mark, Windows-1251 is assumed.
		var bytes = File.ReadAllBytes(filePath);

		// Проверка BOM для UTF-8
		if (bytes.Length >= 3 && bytes[0] == 0xef && bytes[1] == 0xbb && bytes[2] == 0xbf)
		{
			return Encoding.UTF8;
		}

		// Проверка BOM для UTF-16 LE
		if (bytes.Length >= 2 && bytes[0] == 0xff && bytes[1] == 0xfe)
		{
			return Encoding.Unicode; // UTF-16 LE
		}

		// Если BOM не найден, по умолчанию использовать Windows-1251
		return Encoding.GetEncoding("Windows-1251");
	}

	/// <summary>
	/// Получение CSV reader данных справочника
	/// </summary>
	private CsvReader GetCsvDataReader(StreamReader streamReader, string code, Encoding encoding)
	{
		var formattedCode = code.Replace("rosstat_", "").Replace("_", "-");

		// Data files are always read with ";" as the delimiter, whatever the code.
		return new CsvReader(streamReader, new CsvConfiguration(CultureInfo.InvariantCulture)
		{
			Delimiter = ";",
			BadDataFound = null,
			Encoding = encoding,
		});
	}

	/// <summary>
	/// Преобразование названия полей Росстат к допустимому в Postgres (нельзя использовать символ "-")
	/// </summary>
	private string ReplaceColumnName(string columnName)
	{
		return columnName.Replace("-", "_").Replace(":", "_");
	}

	/// <summary>
	/// Название поля в виде идентификатора Postgres в двойных кавычках
	/// </summary>
	private string QuoteColumnName(string columnName)
	{
		// The mapped name is wrapped in double quotes with any inner quote doubled. For example,
		// abc-d becomes "abc_d", keeping case and reserved words intact in Postgres.
		return $"\"{ReplaceColumnName(columnName).Replace("\"", "\"\"")}\"";
	}

	/// <summary>
	/// Создание обычной и временной (с префиксом tmp_) таблицы в схеме nsi
	/// </summary>
	private async Task CreateTableAsync(
		string code,
		int major,
		int minor,
		List<RefbookVersionFieldEntity> fields,
		bool temp,
		CancellationToken cancellationToken)
	{
		List<string> textSqlFields = new List<string>();

		foreach (var field in fields)
		{
			var textSqlField = $"{QuoteColumnName(field.Name)} text";
			textSqlFields.Add(textSqlField);
		}

		// The database owner is looked up so the permanent table can be reassigned to it right
		// after creation.
		string owner = _context.GetDataBaseOwner(cancellationToken);

		// Table names have the form code__major.minor, for example "rosstat_x__20240115.20240110".
		// The dot sits inside the quoted identifier, so it is not a schema separator. The temp
		// variant gets a tmp_ prefix and no schema, since temporary tables live in the session's
		// own schema.
		string createTableCommandText = temp ? $@"CREATE TEMP TABLE ""tmp_{code}__{major}.{minor}"" (
                    {string.Join(",\n", textSqlFields)}
                );"
				:
				$@"CREATE TABLE nsi.""{code}__{major}.{minor}"" (
                    {string.Join(",\n", textSqlFields)}
                );
                alter table nsi.""{code}__{major}.{minor}"" owner to {owner};";

		await _context.Database.ExecuteSqlRawAsync(createTableCommandText, cancellationToken);
	}

	/// <summary>
	/// Загрузка данных из Росстат в БД
	/// </summary>
	private async Task LoadDataAsync(
		HttpClient rosstatHttpClient,
		string tempRosstatPath,
		string structureLink,
		string refbookCode,
		int major,
		int minor,
		List<RefbookVersionFieldEntity> fields,
		CancellationToken cancellationToken)
	{
		HttpRequestMessage requestMessage = new HttpRequestMessage
		{
			Method = HttpMethod.Get,
			RequestUri = new Uri(structureLink, UriKind.RelativeOrAbsolute)
		};

		var response = await rosstatHttpClient.SendAsync(requestMessage, cancellationToken);
		response.EnsureSuccessStatusCode();

		var filePath = Path.Combine(tempRosstatPath, $"data-{refbookCode}.csv");
		using (var stream = await response.Content.ReadAsStreamAsync(cancellationToken))
		{
			using var fileStream = File.Create(filePath);
			await stream.CopyToAsync(fileStream, cancellationToken);
		}

		var encoding = DetectEncoding(filePath);
		using (var streamReader = new StreamReader(filePath, encoding))
		{
			using var csv = GetCsvDataReader(streamReader, refbookCode, encoding);

			// Only for the coding table are two records read and discarded before the data loop;
			// other codes go straight into reading rows.
			SkipHeader(refbookCode, csv);

			// Column values are taken by position: field i of the structure is read from column i
			// of each data row.
			string insertHeader = $@"INSERT INTO ""tmp_{refbookCode}__{major}.{minor}""({string.Join(",", fields.Select(x => QuoteColumnName(x.Name)))}) VALUES ";
			int chunkSize = 500;
			int j = 0;
			StringBuilder valuesBuilder = new StringBuilder();
			valuesBuilder.Append(insertHeader);
			List<object> parameters = new List<object>();

			while (csv.Read())
			{
				if (j > 0)
				{
					valuesBuilder.Append(", ");
				}

				j++;
				valuesBuilder.Append("(");
				for (int i = 0; i < fields.Count; i++)
				{
					var value = csv.GetField(i);
					// Each value becomes a numbered placeholder {n}, and ExecuteSqlRawAsync turns
					// it into a database parameter, so the values never enter the SQL text.
					// Numbering continues across rows and restarts after each flush.
					valuesBuilder.Append($"{{{parameters.Count}}}");
					parameters.Add(value);
					if (i < (fields.Count - 1))
					{
						valuesBuilder.Append(", ");
					}
				}

				valuesBuilder.Append(")");

				// A batch is sent at 500 rows or 30000 parameters, whichever comes first. With 70
				// fields, 428 rows give 29960 parameters and row 429 gives 30030, so that batch is
				// flushed at 429 rows.
				if (j >= chunkSize || parameters.Count >= 30000)
				{
					await _context.Database.ExecuteSqlRawAsync(valuesBuilder.ToString(), parameters, cancellationToken);

					j = 0;
					valuesBuilder.Clear();
					valuesBuilder.Append(insertHeader);
					parameters.Clear();
				}
			}

			// Sends the last partial batch; when the file's row count is an exact multiple of a
			// flush this is skipped, since j was reset to 0.
			if (j > 0)
			{
				await _context.Database.ExecuteSqlRawAsync(valuesBuilder.ToString(), parameters, cancellationToken);
			}

			// All loaded rows are copied from the temp table into the permanent nsi table in one
			// statement, and the temp table is then dropped.
			string insertCommandText =
				$@"
insert into nsi.""{refbookCode}__{major}.{minor}""({string.Join(",", fields.Select(x => QuoteColumnName(x.Name)))})
select
    {String.Join(",", fields.Select(x => QuoteColumnName(x.Name)))}
from ""tmp_{refbookCode}__{major}.{minor}""
";
			await _context.Database.ExecuteSqlRawAsync(insertCommandText, cancellationToken);

			await _context.Database.ExecuteSqlRawAsync($@"drop table ""tmp_{refbookCode}__{major}.{minor}""", cancellationToken);
		}
	}


	private void SkipHeader(string code, CsvReader csv)
	{
		// Same code normalisation as for the URL, so the comparison is against the hyphenated
		// form.
		var formattedCode = code.Replace("rosstat_", "").Replace("_", "-");

		if (formattedCode == "7708234640-codingtable")
		{
			csv.Read();
			csv.Read();
		}
	}

	/// <summary>
	/// Выполнение послеобработчиков протоколов для связанных справочников
	/// </summary>
	private async Task QueueExecuteRelatedProtocolsAsync(RefbookVersionEntity refbookVersion)
	{
		try
		{
			// Reads the reference book's stored JSON settings and checks for the external settings
			// type. A missing settings row, a different settings type or a false
			// ExecuteRelatedProtocolOnLoad means no protocols are queued.
			var refbookSetting = await _context.RefbookSettings.FirstOrDefaultAsync(x => x.RefbookId == refbookVersion.RefbookId);
			var refbookSettingData = JsonSerializer.Deserialize<RefbookSettingDataBase>(refbookSetting.Data)
				as RefbookSettingDataExternal;

			if (refbookSettingData == null || !refbookSettingData.ExecuteRelatedProtocolOnLoad)
			{
				return;
			}

			// Versions are ordered by Major * 100000L + Minor. The method goes on only when the
			// version just loaded is the first one in that order.
			var lastVersion = await _context.RefbookVersions
				.Include(x => x.Refbook)
				.Where(x => x.RefbookId == refbookVersion.RefbookId)
				.OrderByDescending(x => x.Major * 100000L + x.Minor)
				.FirstOrDefaultAsync();

			if (lastVersion.Id != refbookVersion.Id)
			{
				return;
			}
			// The doubled braces collapse twice, once in the interpolated string and once in
			// FromSqlRaw's formatting, leaving single braces in the SQL. The jsonb containment
			// operator @> then selects protocols whose RunEvents array contains elements matching
			// the event type, this reference book's code and Disabled false.
			var protocolIds = _context.Protocols
					.FromSqlRaw($@"
select *
from nsi_service.protocol
where data->'RunEvents'@>'[{{{{""!t"":""RefbookLastVersionSuccessDownloadProtocolRunEvent""}}}}, {{{{""RefbookCode"":""{refbookVersion.Refbook.Code}""}}}}, {{{{""Disabled"": false}}}}]'"
					)
				.Select(x => x.Id)
				.ToList();

			foreach (var protocolId in protocolIds)
			{
				Dictionary<string, ProtocolValueContextBase> protocolValueContexts = new Dictionary<string, ProtocolValueContextBase>();
				Dictionary<string, FormFileOpenReadStream> formFileOpenReadStreams = new Dictionary<string, FormFileOpenReadStream>();

				// Each matching protocol is queued with empty value contexts and no uploaded
				// files.
				await _protocolService.QueueExecuteAsync(protocolId, protocolValueContexts, formFileOpenReadStreams);
			}
		}
		catch (Exception)
		{
		}
	}

	#endregion
}
