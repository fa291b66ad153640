/*
 * Sets up a throwaway PostgreSQL database for the SyreRex tests, runs the stubs/SqlServer program
 * against it, and cleans both up on dispose. The constructor creates a uniquely named database and
 * loads Schema into it. It then finds the solution folder and starts the built SqlServer.dll with
 * the database's connection string. It blocks until the child process prints its listening
 * address. Settings and Execute both depend on that address and database, and Dispose kills the
 * process before dropping the database.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Npgsql;
using Sytadex.Nsi.Tests.Infrastructure;

namespace Sytadex.Nsi.Tests.SyreRex;

/// <summary>
/// Creates and fills a PostgreSQL database with the SyreRex catalogue (x_DocTypeDef, x_DocElemDef) and its data
/// tables, starts the stand-in stubs/SqlServer (its built dll) on it on a free port of 127.0.0.1, gives the
/// settings of the data source, and stops and drops both.
/// </summary>
public sealed class SqlServerProcess : IDisposable
{
    /// <summary>
    /// Runs as a single multi-statement command through Execute. The `order` column is quoted
    /// because it is a reserved word. The second dept row holds nulls, quotes and braces so loads
    /// can be checked on awkward values.
    /// </summary>
    private const string Schema = """
        create table x_doctypedef(doctypedefid int, headtable varchar(128), caption varchar(256), pk_name varchar(128));
        create table x_docelemdef(doctypedefid int, name varchar(128), caption varchar(256), description varchar(1000) not null,
            valuetype int, valuesize int, valuescale int, elemtype int);
        insert into x_doctypedef values (0, 'DocRoot', 'Корень', 'DocRootID'), (1, 'Dept', 'Отделения', 'DeptID'),
            (2, 'Ward', 'Палаты', 'WardID'), (3, 'Post', 'Должности', 'PostID'), (4, 'Diet', 'Диеты отделений', 'DietID');
        insert into x_docelemdef values (1, 'Code', 'Код', 'Код отделения', 4, 20, 0, 1), (1, 'Name', 'Наименование', '', 4, 255, 0, 1),
            (1, 'Order', 'Порядок', '', 9, 4, 0, 1), (1, 'Rate', 'Ставка', '', 6, 16, 4, 1), (1, 'BegDate', 'Начало', '', 5, 8, 0, 1),
            (1, 'Closed', 'Закрыто', '', 3, 1, 0, 1), (1, 'Guid', 'Guid', '', 19, 16, 0, 1), (1, 'Wards', 'Палаты', '', 4, 0, 0, 3);
        create table dept(deptid int, code varchar(20), name varchar(255), "order" int, rate decimal(16, 4), begdate timestamp,
            closed bool, guid uuid);
        insert into dept values (1, '01', 'Терапия', 2, 1.5, '2024-02-03 10:00', false, 'a3f1a250-83cb-4901-b698-226f3744d4da'),
            (2, '02', 'Хирургия ''Б'' {2}', 1, null, null, true, null);
        create table target(deptid int, name varchar(255), begdate timestamp, closed int);
        """;

    private readonly Process _process;
    /// <summary>
    /// The Guid "N" format gives 32 hex digits with no hyphens, so each fixture instance gets its
    /// own database. The name is always double-quoted in SQL.
    /// </summary>
    private readonly string _database = $"syrerex_test_{Guid.NewGuid():N}";

    public string ConnectionString => $"{NsiProgramFactory.ServerConnectionString};Database={_database}";

    /// <summary>
    /// Holds the first line the child process writes to standard output.
    /// </summary>
    public string Address { get; }

    static SqlServerProcess()
    {
        // The program's Npgsql settings (NsiProgramFactory) are taken before this fixture first uses Npgsql.
        RuntimeHelpers.RunClassConstructor(typeof(NsiProgramFactory).TypeHandle);
    }

    /// <summary>
    /// The database must exist and be filled before the child process starts, because the process
    /// receives ConnectionString as its second argument.
    /// </summary>
    public SqlServerProcess()
    {
        // CREATE DATABASE cannot target the database being created, so this connects to the
        // postgres maintenance database.
        Execute($"{NsiProgramFactory.ServerConnectionString};Database=postgres", $"create database \"{_database}\"");
        Execute(ConnectionString, Schema);

        var output = new DirectoryInfo(AppContext.BaseDirectory);
        var root = output;
        // Climbs parent folders from the test output folder until it reaches the one holding
        // Sytadex.Nsi.sln.
        while (!File.Exists(Path.Combine(root.FullName, "Sytadex.Nsi.sln")))
            root = root.Parent!;
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
        // Reuses the last two folder names of the test output, so the stub build from the same
        // configuration and framework folder is run.
        start.ArgumentList.Add(Path.Combine(root.FullName, "stubs", "SqlServer", "bin", output.Parent!.Name, output.Name, "SqlServer.dll"));
        start.ArgumentList.Add(ConnectionString);
        _process = Process.Start(start)!;
        // WaitAsync throws a TimeoutException after 30 seconds. A null line means standard output
        // closed before any address was printed.
        Address = _process.StandardOutput.ReadLineAsync().WaitAsync(TimeSpan.FromSeconds(30)).GetAwaiter().GetResult()
            ?? throw new InvalidOperationException("SqlServer stopped before it listened");
    }

    /// <summary>Settings of the program for one SyreRex data source "ТМ" with suffix "tm".</summary>
    public Dictionary<string, string?> Settings => new()
    {
        ["SytadexNsi:NsiSyreRex:DataSources:0:Name"] = "ТМ",
        ["SytadexNsi:NsiSyreRex:DataSources:0:Suffix"] = "tm",
        ["SytadexNsi:NsiSyreRex:DataSources:0:ConnectionString"] =
            $"Data Source={Address.Replace(':', ',')};Initial Catalog=syrerex;User ID=sa;Password=sa;Encrypt=False",
    };

    /// <summary>Runs statements on the SyreRex database and returns the first value they yield.</summary>
    public object? Execute(string sql) => Execute(ConnectionString, sql);

    /// <summary>
    /// Kills the process and waits for it to exit, so nothing is left holding the database open.
    /// </summary>
    public void Dispose()
    {
        _process.Kill();
        _process.WaitForExit();
        _process.Dispose();
        // Closes idle pooled connections to the test database. `with (force)` then ends any other
        // sessions so the drop can go through.
        NpgsqlConnection.ClearAllPools();
        Execute($"{NsiProgramFactory.ServerConnectionString};Database=postgres", $"drop database if exists \"{_database}\" with (force)");
    }

    /// <summary>
    /// ExecuteScalar returns the first column of the first row, or null when the statements yield
    /// no rows.
    /// </summary>
    private static object? Execute(string connectionString, string sql)
    {
        using var connection = new NpgsqlConnection(connectionString);
        connection.Open();
        using var command = new NpgsqlCommand(sql, connection);
        return command.ExecuteScalar();
    }
}
