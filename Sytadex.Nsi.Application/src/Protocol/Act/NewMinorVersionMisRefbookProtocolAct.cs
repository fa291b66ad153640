/*
 * Refreshes a MIS reference book table in the nsi schema from a query script and records a new
 * minor version of that book. ExecuteAsync loads the book and its highest version, optionally
 * saves that version, and replaces alias keys in Script. UploadData then sends one SQL batch that
 * fills a temp table from the script and updates, inserts and closes rows. IncreaseMinor then
 * stores the new version with copied field definitions and the detected federal source. Rows are
 * matched on the columns in Keys, and every comparison wraps both sides in coalesce with a
 * type-based default, so nulls compare equal.
 */
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Service.Refbook;
using Sytadex.Nsi.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Text.Json.Serialization;

namespace Sytadex.Nsi.Application.Protocol.Act;

/// <summary>
/// Протокол-команда - создание новой минорной версии справочника МИС
/// </summary>
public class NewMinorVersionMisRefbookProtocolAct : ProtocolActBase
{
    /// <summary>
    /// Код справочника
    /// </summary>
    public string? MisRefbookCode { get; set; }
    /// <summary>
    /// Сохранять предыдущую версию
    /// </summary>
    public bool IsSavePreviousVersion { get; set; }
    /// <summary>
    /// Способ записи
    /// </summary>
    public UploadToMisRefbookRecordMethodTypeEnum RecordMethodType { get; set; }
    /// <summary>
    /// Дата закрытия для записи
    /// </summary>
    public UploadToMisRefbookRecordCloseDateEnum? RecordCloseDate { get; set; }
    /// <summary>
    /// Произвольная дата закрытия для записи
    /// </summary>
    public DateTime? RecordCloseCustomDate { get; set; }
    /// <summary>
    /// Ключ отображения для привязки учетной записи обмена
    /// </summary>
    public List<string> Keys { get; set; } = new();
    /// <summary>
    /// Скрипт параметров запроса
    /// </summary>
    public string? Script { get; set; }

    /// <summary>
    /// Запуск команды
    /// </summary>
    /// <param name="protocolContext">Контекст протокола</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns></returns>
    public override async Task ExecuteAsync(ProtocolContext protocolContext, CancellationToken cancellationToken = default)
    {
        // The book is looked up by code alone, while the version query below also requires the
        // refbook type name "mis". The book is passed to the save step, the new version and the
        // old-version cleanup.
        RefbookEntity misRefbook = await protocolContext.DbContext.Refbooks
            .FirstOrDefaultAsync(x => x.Code == MisRefbookCode);

        // найдем предыдущую версию
        RefbookVersionEntity lastRefbookVersion = await protocolContext.DbContext.RefbookVersions
            .Include(x => x.Fields)
            .Include(x => x.RefbookVersionMetas)
            .Where(x => x.Refbook.Code == MisRefbookCode && x.Refbook.RefbookType.Name == "mis")
            .OrderByDescending(x => x.Major * 100000L + x.Minor)
            .FirstOrDefaultAsync(cancellationToken);

        // сохраним предыдущую версию
        if (IsSavePreviousVersion)
        {
            // IsSavePreviousVersion is also read in IncreaseMinor, where it decides whether the
            // old version's Minor is raised before the new version is numbered.
            await RefbookVersionService.SavePreviousVersion(protocolContext.DbContext, misRefbook, lastRefbookVersion, cancellationToken);
        }

        // обработаем скрипт
        string preparedScript = Script!;
        // Replacements are plain text and run in enumeration order. A later alias can therefore
        // also rewrite text that an earlier alias inserted.
        foreach (var s in protocolContext.Alias)
        {
            preparedScript = preparedScript.Replace(s.Key, s.Value);
        }

        // загружаем данные
        await UploadData(protocolContext, lastRefbookVersion, preparedScript, cancellationToken);

        // увеличим версию справочника
        await IncreaseMinor(protocolContext, misRefbook, lastRefbookVersion, preparedScript, cancellationToken);
    }

    /// <summary>
    /// Загрузка данных в справочник
    /// </summary>
    /// <param name="lastRefbookVersion">Предыдущая версия справочника</param>
    /// <param name="preparedScript">Скрипт запроса</param>
    private async Task UploadData(ProtocolContext protocolContext, RefbookVersionEntity lastRefbookVersion, string preparedScript, CancellationToken cancellationToken = default)
    {
        // поля предыдущей версии
        List<string> dataFields = lastRefbookVersion.Fields
            .Select(x => x.Name)
            .ToList();

        // These are the id and guid column names built from the book code. For example, if
        // ToSnakeCase gives "doctor", the candidates are "doctor_id" and "doctor_guid". Any
        // candidate listed in Keys is kept out of this exclusion list.
        string[] defaultFields = new string[] { $"{MisRefbookCode.ToSnakeCase()}_id", $"{MisRefbookCode.ToSnakeCase()}_guid" }
            .Where(x => !Keys.Contains(x))
            .ToArray();

        // The field list without the id and guid columns drives every column list and comparison
        // in the generated statements. A key's coalesce default is also found in this list.
        List<RefbookVersionFieldEntity> dataFieldsEntity = lastRefbookVersion.Fields
            .Where(x => !defaultFields.Contains(x.Name))
            .ToList();

        // All statements go into one string, so the temp table and the statements that read it are
        // sent together in a single call.
        StringBuilder stringBuilder = new StringBuilder();

        // Создаем временную таблицу с данными из источника
        stringBuilder.AppendLine(CreateTempTable(preparedScript));

        // Only UpdateAddClose adds statements; with any other value the batch just creates the
        // temp table. The order matters. Update runs first, so changed rows are rewritten; insert
        // then adds rows that have no key match. Close runs last, and rows inserted by this batch
        // match the source, so it leaves them open.
        if (RecordMethodType == UploadToMisRefbookRecordMethodTypeEnum.UpdateAddClose)
        {
            // Обновляем записи, которые уже есть в таблице и есть в источнике
            stringBuilder.AppendLine(GetUpdateScript(dataFieldsEntity));

            // Добавляем новые записи, которых нет в таблице
            stringBuilder.AppendLine(GetAddScript(dataFieldsEntity));

            // Проверяем, для каких записей в таблице нет данных источника, проставляем dt_end = текущей даты или из кастомного поля
            stringBuilder.AppendLine(GetCloseScript(dataFieldsEntity));
        }

        // The temp table name depends only on the book code, so a second run on the same database
        // session would try to create an existing table.
        await protocolContext.DbContext.Database.ExecuteSqlRawAsync(stringBuilder.ToString());
    }

    private string CreateTempTable(string sourceTableScript)
    {
        // The script is placed straight after "as", so it must be a query that can define a table.
        return $@"
create temp table source_table_{MisRefbookCode.ToSnakeCase()}
as
{sourceTableScript};";
    }

    private string GetAddScript(List<RefbookVersionFieldEntity> dataFields)
    {
        // A left join on the keys keeps only source rows whose key values have no match in the
        // destination, identified by a null destination id. If the guid column is not among the
        // data fields, it is added and computed as md5 of the book code and the key values joined
        // by '|', cast to uuid. For example, code "doctor" with key values 5 and 'a' hashes
        // "doctor|5|a", so the same keys always yield the same guid.
        return $@"
insert into nsi.{MisRefbookCode.ToSnakeCase()}(
    {(dataFields.Any(x => x.Name == $"{MisRefbookCode.ToSnakeCase()}_guid") ? "" : $"{MisRefbookCode.ToSnakeCase()}_guid, ")}    
    {String.Join(", ", dataFields.Select(x => x.Name))}
)
select
    {(!dataFields.Any(x => x.Name == $"{MisRefbookCode.ToSnakeCase()}_guid") ? $" md5(CONCAT_WS('|', '{MisRefbookCode.ToSnakeCase()}', {String.Join(", ", Keys.Select(k => "source_table." + k.ToSnakeCase()))}))::uuid, " : string.Empty)}       
    {String.Join(",\n", dataFields.Select(x => "source_table." + x.Name))}
from source_table_{MisRefbookCode.ToSnakeCase()} as source_table
	left join nsi.{MisRefbookCode.ToSnakeCase()} as dest_table on 
    {String.Join(" and ", Keys.Select((k) =>
        {
            RefbookVersionFieldEntity dataField = dataFields.FirstOrDefault(x => x.Name == k);
            string nullValue = GetCoalesceNullValue(dataField.DataType);

            return $"coalesce(source_table.{k.ToSnakeCase()}, {nullValue}) = coalesce(dest_table.{k.ToSnakeCase()}, {nullValue})";
        }))}
where dest_table.{MisRefbookCode.ToSnakeCase()}_id is null;";


    }

    private string GetUpdateScript(List<RefbookVersionFieldEntity> dataFields)
    {
        // Every data field is overwritten from the source row whose key columns all match under
        // the coalesce rule.
        var sql = $@"
UPDATE nsi.{MisRefbookCode.ToSnakeCase()} AS dest_table
SET 
    {String.Join(",\n", dataFields.Select(k => $"{k.Name} = source_table.{k.Name}"))} 
FROM source_table_{MisRefbookCode.ToSnakeCase()} as source_table
WHERE 
    {String.Join(" and ", Keys.Select((k) =>
        {
            RefbookVersionFieldEntity dataField = dataFields.FirstOrDefault(x => x.Name == k);
            string nullValue = GetCoalesceNullValue(dataField.DataType);

            return $"coalesce(source_table.{k.ToSnakeCase()}, {nullValue}) = coalesce(dest_table.{k.ToSnakeCase()}, {nullValue})";
        }))}";

        // если есть поля с измененными значениями, то меняем их
        if (dataFields.Where(x => !Keys.Contains(x.Name)).Count() > 0)
        {
            // This clause is added only when some non-key field exists. It limits the update to
            // rows where at least one such field differs, so rows that are already equal are not
            // rewritten.
            sql += $@" and
(
    {String.Join(" or ", dataFields
        .Where(x => !Keys.Contains(x.Name))
        .Select((k) =>
        {
            RefbookVersionFieldEntity dataField = dataFields.FirstOrDefault(x => x.Name == k.Name);
            string nullValue = GetCoalesceNullValue(dataField.DataType);

            return $@"coalesce(source_table.{k.Name.ToSnakeCase()}, {nullValue}) != coalesce(dest_table.{k.Name.ToSnakeCase()}, {nullValue})";
        }))}
)";
        }

        // The terminator is appended after the optional clause so the statement ends correctly in
        // both cases.
        sql += ";";

        return sql;
    }

    private string GetCloseScript(List<RefbookVersionFieldEntity> dataFields)
    {
        // A destination row is closed when no source row matches its keys (every source key column
        // is null after the left join) and its dt_end still equals '2222-01-01'. The update target
        // is joined back to that row by id. The close date is CURRENT_DATE for Execute. Otherwise,
        // including a null RecordCloseDate, RecordCloseCustomDate is formatted as yyyy.MM.dd for
        // TO_DATE, and its .Value throws InvalidOperationException when it is empty.
        return $@"
UPDATE nsi.{MisRefbookCode.ToSnakeCase()} AS update_table
set dt_end = {(RecordCloseDate == UploadToMisRefbookRecordCloseDateEnum.Execute ? "CURRENT_DATE" : $"TO_DATE('{RecordCloseCustomDate!.Value.ToString("yyyy.MM.dd")}','YYYY.MM.DD')")}
from nsi.{MisRefbookCode.ToSnakeCase()} as dest_table
	left join source_table_{MisRefbookCode.ToSnakeCase()} as source_table on 
    {String.Join(" and ", Keys.Select((k) =>
        {
            RefbookVersionFieldEntity dataField = dataFields.FirstOrDefault(x => x.Name == k);
            string nullValue = GetCoalesceNullValue(dataField.DataType);

            return $"coalesce(source_table.{k.ToSnakeCase()}, {nullValue}) = coalesce(dest_table.{k.ToSnakeCase()}, {nullValue})";
        }))}
where {String.Join(" and ", Keys.Select(k => $"source_table." + k.ToSnakeCase() + " is null"))}
    and dest_table.dt_end = '2222-01-01'
	and update_table.{MisRefbookCode.ToSnakeCase()}_id = dest_table.{MisRefbookCode.ToSnakeCase()}_id;";
    }

    /// <summary>
    /// Дефолтные значения null полей
    /// </summary>
    /// <param name="dataType">Тип поля</param>
    /// <returns></returns>
    private string GetCoalesceNullValue(string dataType)
    {
        // The default must be a literal of the column's PostgreSQL type so that both sides of
        // coalesce compare. A stored value equal to the default counts as null; for example, a
        // null boolean equals false.
        switch (dataType)
        {
            case "boolean":
                return "false";
            case "timestamptz":
                // The epoch timestamp stands in for a null timestamptz.
                return "to_timestamp(0)";
            case "character varying":
            case "text":
                return "''";
            case "decimal":
            case "numeric":
            case "integer":
            case "bigint":
                return "0";
            case "uuid":
                return @"'00000000-0000-0000-0000-000000000000'";
            case "date":
                // The epoch is cast to date so the default keeps the column's type.
                return "to_timestamp(0)::date";
            default:
                // Unlisted types fall back to an empty string, which only compares with text-like
                // columns.
                return "''";
        }
    }

    /// <summary>
    /// Закрытие предыдущих версий и увеличение версии
    /// </summary>
    /// <param name="protocolContext">Контекст протокола</param>
    /// <param name="misRefbook">Справочник</param>
    /// <param name="lastRefbookVersion">Предыдущая версия</param>
    /// <param name="preparedScript">Преобразованный скрипт запроса</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns></returns>
    private async Task IncreaseMinor(ProtocolContext protocolContext, RefbookEntity misRefbook, RefbookVersionEntity lastRefbookVersion, string preparedScript, CancellationToken cancellationToken = default)
    {
        // если сохранили версию, то вверх версию выше нет смысла
        if (!IsSavePreviousVersion)
        {
            // Raising Minor here and saving it keeps the new version one step above the stored old
            // one. For example, last 3.4 becomes 3.5 and the new version is 3.6. With the previous
            // version saved, 3.4 stays and the new version is 3.5.
            lastRefbookVersion.Minor += 1;
            await protocolContext.DbContext.SaveChangesAsync();
        }

        // добавляем новую версию
        DateTime nowDateTimeFreeze = DateTime.Now;
        // The old version is tracked, so this PublishDate is written by the SaveChangesAsync
        // below. It shares its timestamp with the new version's CreateDate.
        lastRefbookVersion.PublishDate = nowDateTimeFreeze;

        // Field definitions are copied member by member. Metadata from the old version is not
        // copied and is set only when a source table is found below.
        RefbookVersionEntity refbookVersionEntity = new RefbookVersionEntity()
        {
            Refbook = misRefbook,
            Major = lastRefbookVersion.Major,
            Minor = lastRefbookVersion.Minor + 1,
            Fields = lastRefbookVersion.Fields.Select(x => new RefbookVersionFieldEntity()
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
            CreateDate = nowDateTimeFreeze
        };

        // ищем исходный справочник по запросу
        var resultRefbookSourceVersionIds = await protocolContext.DbContext.RefbookVersions
            .Where(x => x.Refbook.RefbookType.Name == "nsi.rosminzdrav.ru" || x.Refbook.RefbookType.Name == "nsi.ffoms.ru")
            .Select(x => new { RefbookVersionId = x.Id, RefbookVersionTableName = $"\"{x.Refbook.Code}__{x.Major}.{x.Minor}\"" })
            .ToListAsync();

        // проходимся по всем идентификаторам и вычленяем те, которые есть в исходном запросе
        foreach (var resultRefbookSourceVersionId in resultRefbookSourceVersionIds)
        {
            // если найденное совпало
            if (preparedScript.Contains(resultRefbookSourceVersionId.RefbookVersionTableName))
            {
                // добавляем метаинформацию
                refbookVersionEntity.RefbookVersionMetas = new List<RefbookVersionMetaEntity>()
                {
                    new RefbookVersionMetaEntity()
                    {
                        // The candidates are versions of the two federal refbook types, named as
                        // quoted "code__major.minor", for example "abc__2.1" in quotes. The script
                        // is matched by plain substring, and the stored value is the name without
                        // quotes as UTF-8 bytes.
                        Type = "Федеральный справочник источник",
                        Value = Encoding.UTF8.GetBytes(resultRefbookSourceVersionId.RefbookVersionTableName.Replace(@"""",string.Empty))
                    }
                };

                // Only the first matching source is recorded.
                break;
            }
        }

        // Saving assigns the new version's Id, which RemoveOldVersions then receives as the
        // version to keep apart from the older ones.
        await protocolContext.DbContext.RefbookVersions.AddAsync(refbookVersionEntity);
        await protocolContext.DbContext.SaveChangesAsync();

        // удаляем старые версии
        await RefbookVersionService.RemoveOldVersions(protocolContext.DbContext, misRefbook, refbookVersionEntity.Id, cancellationToken);
    }

    /// <summary>
    /// Метод загрузки данных из скрипта
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum UploadToMisRefbookRecordMethodTypeEnum
    {
        /// <summary>
        /// Обновляем данные, добавляем новые, закрываем старые
        /// </summary>
        UpdateAddClose
    }

    /// <summary>
    /// Закрытие записи датой
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum UploadToMisRefbookRecordCloseDateEnum
    {
        /// <summary>
        /// Выполнения скриптов
        /// </summary>
        Execute,
        /// <summary>
        /// Кастомной
        /// </summary>
        Custom
    }
}
