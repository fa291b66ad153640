/*
 * Copies query results from the application database into SQL Server temp tables on a configured
 * data source, then runs a script there that can read them. Temp table creation, every row insert
 * and the final script share one connection and one transaction, since #tables exist only for that
 * session; any exception rolls the transaction back and is rethrown wrapped.
 */
using Microsoft.EntityFrameworkCore;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text;

namespace Sytadex.Nsi.Application.Protocol.Act;

public class UnloadToSyreRexProtocolAct : ProtocolActBase
{
    public string SyreRexDataSourceName { get; set; }
    public List<UnloadToSyreRexTempTableProtocolAct> TempTables { get; set; }
    public string Script { get; set; }

    public override async Task ExecuteAsync(ProtocolContext context, CancellationToken cancellationToken)
    {
        // The data source is picked by name from the application's options.
        var syreRexDataSource = context.NsiApplicationOptions.NsiSyreRex.DataSources.FirstOrDefault(x => x.Name == SyreRexDataSourceName);
        await using var tmConnection = new SqlConnection(syreRexDataSource.ConnectionString);
        await tmConnection.OpenAsync(cancellationToken);

        var transaction = tmConnection.BeginTransaction();
        try
        {
            foreach (var tempTable in TempTables)
            {
                await CreateTempTableAsync(context, tmConnection, transaction, tempTable, cancellationToken);
            }

            await using (var command = new SqlCommand(Script, tmConnection, transaction))
            {
                // Timeout is in seconds, allowing the final script up to 3000 seconds.
                command.CommandTimeout = 3000;
                command.ExecuteNonQuery();
                // The commit happens only after all temp tables are filled and the script has run.
                await transaction.CommitAsync(cancellationToken);
            }
            
        }
        catch(Exception ex)
        {
            await transaction.RollbackAsync(cancellationToken); 
            throw new Exception("Ошибка выполнения 'Выгрузка в ТМ'. '" + ex.Message + "'", ex);
        }
        
    }

    /// <summary>
    /// Runs the temp table's script on the application database, builds a matching #table from the
    /// result columns and copies the rows over in batched inserts.
    /// </summary>
    private async Task CreateTempTableAsync(ProtocolContext context, SqlConnection tmConnection, SqlTransaction transaction,
    UnloadToSyreRexTempTableProtocolAct tempTable, CancellationToken cancellationToken)
    {
        using DbCommand command = context.DbContext.Database.GetDbConnection().CreateCommand();
        cancellationToken.Register(() => command.Cancel());

        command.CommandText = tempTable.Script;
        foreach (var alias in context.Alias)
        {
            // Aliases with a null value are written into the script as the SQL literal null.
            command.CommandText = command.CommandText.Replace(alias.Key, alias.Value != null? alias.Value : "null");
        }
        command.CommandType = CommandType.Text;

        // The EF connection is opened explicitly so the raw command can execute a reader on it.
        await context.DbContext.Database.OpenConnectionAsync(cancellationToken);
        using DbDataReader result = command.ExecuteReader();

        // Columns are recorded in reader order; a repeated column name makes Add throw.
        var fields = new Dictionary<string, Type>();
        for (int i = 0; i < result.FieldCount; i++)
        {
            var fieldName = result.GetName(i);
            fields.Add(fieldName, result.GetFieldType(i));
        }

        await using var tmCommand = new SqlCommand(
                    $@"
create table #{tempTable.Name}
(
    {string.Join(",\n", fields.Select(x => GetCreateFieldScript(x)))}
)", tmConnection, transaction);
        tmCommand.ExecuteNonQuery();

        var tmResult = new StringBuilder();
        tmResult.AppendLine($"insert into #{tempTable.Name}({string.Join(", ", fields.Select(x => x.Key))})");
        tmResult.AppendLine("values");
        // A batch is flushed only when index exceeds 100, so each insert carries up to 101 rows;
        // 250 rows go out as 101, 101 and a final 48.
        int warrantyStep = 100;
        int index = 0;
        while (result.Read())
        {
            if (index > warrantyStep)
            {
                tmCommand.CommandText = tmResult.ToString();
                tmCommand.ExecuteNonQuery();
                tmResult = new StringBuilder();
                tmResult.AppendLine($"insert into #{tempTable.Name}({string.Join(", ", fields.Select(x => x.Key))})");
                tmResult.AppendLine("values");
                index = 0;
            }
            if (index != 0)
                tmResult.Append(", ");
            // The Select position doubles as the reader ordinal because fields was filled in
            // column order; database nulls become the literal null.
            tmResult.AppendLine($"({string.Join(", ", fields.Select((x, index) => GetFieldValueScript(x, result, index) ?? "null"))})");
            index++;
        }
        // This sends the last partial batch; with no rows, nothing is inserted and the #table
        // stays empty.
        if (index > 0)
        {
            tmCommand.CommandText = tmResult.ToString();
            tmCommand.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Maps a CLR column type to a SQL Server column type; short, int and long all become int, bool
    /// becomes binary, and unlisted types fall back to text.
    /// </summary>
    string GetCreateFieldScript(KeyValuePair<string, Type> field)
    {
        if (field.Value == typeof(int) || field.Value == typeof(short) || field.Value == typeof(long))
        {
            return field.Key + " int";
        }
        else if (field.Value == typeof(Guid))
        {
            return field.Key + " uniqueidentifier";
        }
        else if (field.Value == typeof(float))
        {
            return field.Key + " float";
        }
        else if (field.Value == typeof(decimal))
        {
            return field.Key + " decimal(16,4)";
        }
        else if (field.Value == typeof(DateTime))
        {
            return field.Key + " datetime";
        }
        else if (field.Value == typeof(DateOnly))
        {
            return field.Key + " datetime";
        }
        else if (field.Value == typeof(string))
        {
            return field.Key + " varchar(max)";
        }
        else if (field.Value == typeof(bool))
        {
            return field.Key + " binary";
        }
        else
        {
            return field.Key + " text";
        }
    }

    /// <summary>
    /// Renders one reader value as a SQL literal matching the column types chosen for the #table.
    /// </summary>
    string GetFieldValueScript(KeyValuePair<string, Type> field, DbDataReader result, int index)
    {
        if (result.IsDBNull(index))
        {
            return null;
        }
        else if (field.Value == typeof(short))
        {
            return result.GetInt16(index).ToString();
        }
        else if (field.Value == typeof(int))
        {
            return result.GetInt32(index).ToString();
        }
        else if (field.Value == typeof(long))
        {
            return result.GetInt64(index).ToString();
        }
        else if (field.Value == typeof(float))
        {
            // A comma decimal separator from the current culture is swapped for a dot, so 12,5
            // becomes 12.5.
            return result.GetFloat(index).ToString().Replace(",", ".");
        }
        else if (field.Value == typeof(decimal))
        {
            return result.GetDecimal(index).ToString().Replace(",", ".");
        }
        else if (field.Value == typeof(Guid))
        {
            return $"'{result.GetGuid(index)}'";
        }
        else if (field.Value == typeof(DateTime))
        {
            // Only the date is written, so the time of day is dropped; 2024-03-05 14:30 is stored
            // as 2024-03-05 00:00.
            return "convert(DATETIME, '" + result.GetDateTime(index).ToString("yyyy-MM-dd") + "', 120)";
        }
        else if (field.Value == typeof(DateOnly))
        {
            return "convert(DATETIME, '" + result.GetDateTime(index).ToString("yyyy-MM-dd") + "', 120)";
        }
        else if (field.Value == typeof(string))
        {
            // Single quotes are doubled for the SQL literal, so it's becomes 'it''s'.
            return "'" + result.GetString(index).Replace("'", "''") + "'";
        }
        else if (field.Value == typeof(bool))
        {
            return "" + (result.GetBoolean(index) ? "1" : "0");
        }
        // Other types are quoted as invariant-culture text, matching the text column fallback.
        return "'" + Convert.ToString(result.GetValue(index), System.Globalization.CultureInfo.InvariantCulture).Replace("'", "''") + "'";
    }

    /// <summary>
    /// Describes one temp table: its # name on the target server and the query run on the
    /// application database to fill it.
    /// </summary>
    public class UnloadToSyreRexTempTableProtocolAct
    {
        public string Name { get; set; }
        public string Script { get; set; }
    }
}
