/*
 * Holds the state shared by one protocol run: the database context, Kafka services, logger,
 * options and three name-keyed maps for values, aliases and files. ValuesToAlias flattens each
 * value's own aliases into the Alias map. ValuesToTempTables copies each
 * JsonChangeRecordsProtocolValueContext value into a PostgreSQL temp table named after its key. It
 * infers the column types from the first record and the refbook version fields, then inserts the
 * records as batches of raw SQL text. QuoteIdentifier and ReadDate help build that SQL.
 */
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Protocol.Values;
using Sytadex.Nsi.Application.Service.Kafka;
using Sytadex.Nsi.DAL;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;

namespace Sytadex.Nsi.Application.Protocol;

public class ProtocolContext
{
    public NsiDbContext DbContext { get; }

    public IKafkaProducer KafkaProducer { get; }

    public IKafkaEventService KafkaEventService { get; }

    public ILogger Logger { get; }

    public NsiApplicationInitOptions NsiApplicationOptions { get; set; }

    public Dictionary<string, string> Alias { get; set; } = new Dictionary<string, string>();

    /// <summary>
    /// Keyed by value name; for change-record values the key also names the temp table created by
    /// ValuesToTempTables.
    /// </summary>
    public Dictionary<string, ProtocolValueContextBase> Values { get; set; } =
        new Dictionary<string, ProtocolValueContextBase>();

    public Dictionary<string, byte[]> Files { get; set; } = new Dictionary<string, byte[]>();

    public ProtocolContext(NsiDbContext dbContext, IKafkaProducer kafkaProducer, IKafkaEventService kafkaEventService,
        ILogger logger
    )
    {
        DbContext = dbContext;
        KafkaProducer = kafkaProducer;
        KafkaEventService = kafkaEventService;
        Logger = logger;
    }

    /// <summary>
    /// Заполнение псевдонимов пар Имя-Значение в контексте выполнения протокола
    /// </summary>
    public void ValuesToAlias()
    {
        foreach (var value in Values)
        {
            foreach (var alias in value.Value.GetAlias())
            {
                // Dictionary.Add throws on a duplicate key, and Alias is never cleared here, so a
                // second call over the same Values throws.
                Alias.Add($"@{value.Key}.{alias.Key}", alias.Value);
            }
        }
    }

    /// <summary>
    /// Выполняет перенос данных из контекста протокола в темповые значения
    /// </summary>
    /// <returns></returns>
    public async Task ValuesToTempTables()
    {
        foreach (var value in Values)
        {
            // Values of any other type get no temp table.
            if (value.Value is JsonChangeRecordsProtocolValueContext)
            {
                // Column name mapped to a sample value and its SQL type; the type decides both the
                // column definition and how every record's value is rendered below.
                var valueAliases = new Dictionary<string, (object Data, string Type)>();
                var jsonChangeRecordsProtocolValueContext = (value.Value as JsonChangeRecordsProtocolValueContext);
                var record = jsonChangeRecordsProtocolValueContext.Data.FirstOrDefault();
                var fields = jsonChangeRecordsProtocolValueContext.RefbookVersionFields;
                // Columns come only from the first record's properties, so properties that appear
                // only in later records get no column. With no records, the field list supplies
                // the columns with null samples, so the table is still created with typed columns.
                foreach (var node in record?.Data.AsObject().ToArray() ?? fields.Select(x => KeyValuePair.Create(x.Name, (JsonNode)null)).ToArray())
                {
                    var dataType = fields.FirstOrDefault(x => x.Name == node.Key)?.DataType;
                    if (string.IsNullOrWhiteSpace(dataType))
                    {
                        dataType = "text";
                    }

                    // A null sample keeps the field's declared type or the text default.
                    if (node.Value == null)
                    {
                        valueAliases.Add(node.Key, (null, dataType));
                        continue;
                    }

                    var valueToAdd = (object)string.Empty;

                    switch (node.Value.GetValueKind())
                    {
                        case System.Text.Json.JsonValueKind.Number:
                            valueToAdd = node.Value.ToString();
                            break;
                        case System.Text.Json.JsonValueKind.False:
                            valueToAdd = false.ToString();
                            break;
                        case System.Text.Json.JsonValueKind.True:
                            valueToAdd = true.ToString();
                            break;
                        default:

                            // Strings, and any other kind, fall through to this branch.
                            valueToAdd = node.Value.GetValue<string>();
                            
                            var formats = new[]
                            {
                                "yyyy-MM-dd",
                                "yyyy-MM-ddTHH:mm:ss",
                                "yyyy/MM/dd",
                                "MM/dd/yyyy",
                                "dd/MM/yyyy"
                            };

                            // A match overrides the declared field type with date for the whole
                            // column, based on the first record alone. Formats are tried in order,
                            // so a slash-separated string whose first two parts are both 12 or
                            // less is read month-first.
                            if (DateTime.TryParseExact(node.Value.GetValue<string>(), formats,
                                    CultureInfo.InvariantCulture,
                                    DateTimeStyles.None, out var outputDate))
                            {
                                valueToAdd = outputDate;
                                dataType = "date";
                            }

                            break;
                    }


                    valueAliases.Add(node.Key, (valueToAdd, dataType));
                }

                // The table is named tmp_ plus the snake-cased value key, with the record's action
                // as the first column.
                await DbContext.Database.ExecuteSqlRawAsync(@$"create temp table tmp_{value.Key.ToSnakeCase()} (
    action text,
    {string.Join(",", valueAliases.Select(x => $"{QuoteIdentifier(x.Key)} {x.Value.Type}"))}
);");
                var insertScriptHeader =
                    $"insert into tmp_{value.Key.ToSnakeCase()}(action, {string.Join(",", valueAliases.Select(x => QuoteIdentifier(x.Key)))}) values";
                var cmd = new StringBuilder();
                cmd.AppendLine(insertScriptHeader);
                var records = (value.Value as JsonChangeRecordsProtocolValueContext);
                // Rows are flushed when the counter reaches 500, before the current row is
                // appended, so each full batch holds 499 rows. For 1000 records, flushes happen at
                // records 500 and 999, and the final script holds records 999 and 1000.
                var maxRecords = 500;
                var currentRecordCount = 0;
                foreach (var item in records.Data)
                {
                    currentRecordCount++;
                    if (currentRecordCount >= maxRecords)
                    {
                        // Braces are doubled because ExecuteSqlRawAsync runs the text through EF
                        // Core's placeholder formatting, which would otherwise treat braces in
                        // data values as format items.
                        var queryScript = cmd.Replace("{", "{{").Replace("}", "}}").ToString();
                        await DbContext.Database.ExecuteSqlRawAsync(queryScript);
                        cmd = new StringBuilder();
                        cmd.AppendLine(insertScriptHeader);
                        // The record that triggered the flush becomes row 1 of the new batch, so
                        // no comma is put before it.
                        currentRecordCount = 1;
                    }
                    else if (currentRecordCount > 1)
                    {
                        cmd.Append(",");
                    }

                    // Single quotes are doubled to stay inside the SQL literal; a null action
                    // becomes an empty string literal.
                    cmd.Append($"\n('{item.Action?.Replace("'", "''")}', ");
                    var isStart = false;
                    foreach (var valueItem in valueAliases)
                    {
                        if (isStart)
                        {
                            cmd.Append(",");
                        }
                        else
                        {
                            isStart = true;
                        }


                        // A property missing from this record gives null and is written as SQL
                        // null.
                        var d = item.Data[valueItem.Key];

                        if (d == null)
                        {
                            cmd.Append(" null");
                        }
                        else
                        {
                            switch (valueItem.Value.Type)
                            {
                                case "date":
                                    // The date is rendered with a fixed dot pattern that TO_DATE
                                    // parses back, independent of the server's date style.
                                    cmd.Append($" TO_DATE('{ReadDate(d).ToString("yyyy.MM.dd", CultureInfo.InvariantCulture)}','YYYY.MM.DD')");
                                    break;
                                case "timestamptz":
                                    // The value must deserialize as a DateTimeOffset; the offset
                                    // is kept so timestamptz stores the exact instant.
                                    cmd.Append($" '{d.GetValue<DateTimeOffset>().ToString("yyyy-MM-dd HH:mm:ss.ffffffzzz", CultureInfo.InvariantCulture)}'::timestamptz");
                                    break;
                                case "text":
                                case "uuid":
                                case "character varying":
                                    // JSON strings are written by their content; other kinds are
                                    // written as their JSON text.
                                    cmd.Append($" '{(d.GetValueKind() == System.Text.Json.JsonValueKind.String ? d.GetValue<string>() : d.ToString()).Replace("'", "''")}'");
                                    break;
                                case "decimal":
                                case "boolean":
                                case "numeric":
                                case "integer":
                                case "bigint":
                                    // Numbers and booleans are written bare; anything else is
                                    // quoted and left for PostgreSQL to cast to the column type.
                                    if (d.GetValueKind() is System.Text.Json.JsonValueKind.Number
                                        or System.Text.Json.JsonValueKind.True
                                        or System.Text.Json.JsonValueKind.False)
                                    {
                                        cmd.Append($" {d}");
                                    }
                                    else
                                    {
                                        cmd.Append($" '{d.ToString().Replace("'", "''")}'");
                                    }
                                    break;
                                default:
                                    cmd.Append($" '{d.ToString().Replace("'", "''")}'");
                                    break;
                            }
                        }
                    }

                    cmd.Append(")");
                }

                var script = cmd.Replace("{", "{{").Replace("}", "}}").ToString();

                // With no records the counter stays 0, so only the empty table is created.
                if (currentRecordCount > 0)
                {
                    await DbContext.Database.ExecuteSqlRawAsync(script);
                }
            }
        }
    }

    private static string QuoteIdentifier(string name)
    {
        // Only ASCII capitals are lowered, and embedded double quotes are doubled, so "User\"Id"
        // becomes "user""id" in quotes. This matches the name PostgreSQL would use for the same
        // identifier written unquoted.
        var folded = new string(name.Select(c => c is >= 'A' and <= 'Z' ? char.ToLowerInvariant(c) : c).ToArray());
        return "\"" + folded.Replace("\"", "\"\"") + "\"";
    }

    private static DateTime ReadDate(JsonNode node)
    {
        // Nodes that already hold a DateTime, or an ISO-style string, are read directly. Other
        // strings must match one of the listed formats, or ParseExact throws a FormatException.
        if (node.AsValue().TryGetValue<DateTime>(out var date))
        {
            return date;
        }

        return DateTime.ParseExact(node.GetValue<string>(),
            new[] { "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", "yyyy/MM/dd", "MM/dd/yyyy", "dd/MM/yyyy" },
            CultureInfo.InvariantCulture, DateTimeStyles.None);
    }
}
