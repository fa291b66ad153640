using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using Quartz;
using Sytadex.Nsi.Api;

namespace Sytadex.Nsi.Tests.Infrastructure;

/// <summary>
/// Starts the program as Program.cs builds it, on a freshly created database of the local PostgreSQL
/// (127.0.0.1:5432, role nsi), which the program migrates at start and which is dropped afterwards.
/// </summary>
public class NsiProgramFactory : WebApplicationFactory<Program>
{
    public const string ServerConnectionString = "Host=127.0.0.1;Port=5432;Username=nsi;Password=nsi";

    public string DatabaseName { get; } = $"nsi_test_{Guid.NewGuid():N}";

    public string ConnectionString => $"{ServerConnectionString};Database={DatabaseName}";

    /// <summary>Settings given to the program on top of appsettings.json.</summary>
    public Dictionary<string, string?> Settings { get; } = new();

    static NsiProgramFactory()
    {
        // As NsiApplicationInit does; Npgsql reads the switch once, on first use, which here comes before the program starts.
        AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
    }

    public NsiProgramFactory()
    {
        ExecuteOnServer($"create database \"{DatabaseName}\"");
    }

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.UseSetting("SytadexNsi:ConnectionString", ConnectionString);
        builder.UseSetting("SytadexNsi:MigrationConnectionString", ConnectionString);
        // Quartz keeps its schedulers by name for the whole process: each program gets its own.
        builder.ConfigureTestServices(services => services.Configure<QuartzOptions>(options => options["quartz.scheduler.instanceName"] = DatabaseName));
        foreach (var (key, value) in Settings)
            builder.UseSetting(key, value);
    }

    /// <summary>Runs a statement on the program's database and returns the first value it yields.</summary>
    public async Task<object?> ScalarAsync(string sql, params object[] parameters)
    {
        await using var connection = new NpgsqlConnection(ConnectionString);
        await connection.OpenAsync();
        await using var command = new NpgsqlCommand(sql, connection);
        foreach (var parameter in parameters)
            command.Parameters.Add(new NpgsqlParameter { Value = parameter });
        return await command.ExecuteScalarAsync();
    }

    public override async ValueTask DisposeAsync()
    {
        await base.DisposeAsync();
        NpgsqlConnection.ClearAllPools();
        ExecuteOnServer($"drop database if exists \"{DatabaseName}\" with (force)");
    }

    private static void ExecuteOnServer(string sql)
    {
        using var connection = new NpgsqlConnection($"{ServerConnectionString};Database=postgres");
        connection.Open();
        using var command = new NpgsqlCommand(sql, connection);
        command.ExecuteNonQuery();
    }
}
