using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Npgsql;
using Sytadex.Nsi.Tests.Infrastructure;

namespace Sytadex.Nsi.Tests.Peers;

/// <summary>
/// Another NSI instance: the built program (Sytadex.Nsi.Api.dll) started as its own process on a free
/// 127.0.0.1 port, on its own freshly created database, which is dropped when the peer is stopped.
/// </summary>
public sealed class NsiPeer : IAsyncDisposable
{
    private readonly Process _process;
    private readonly StringBuilder _output = new();

    public string DatabaseName { get; } = $"nsi_peer_{Guid.NewGuid():N}";

    public string ConnectionString => $"{NsiProgramFactory.ServerConnectionString};Database={DatabaseName}";

    /// <summary>Base address of the peer's API, ending with "/".</summary>
    public string Url { get; }

    public HttpClient Client { get; }

    private NsiPeer(IDictionary<string, string> settings)
    {
        ExecuteOnServer($"create database \"{DatabaseName}\"");
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Url = $"http://127.0.0.1:{port}/";

        var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Sytadex.Nsi.Api.dll"));
        start.ArgumentList.Add("--urls");
        start.ArgumentList.Add(Url);
        var all = new Dictionary<string, string>
        {
            ["SytadexNsi:ConnectionString"] = ConnectionString,
            ["SytadexNsi:MigrationConnectionString"] = ConnectionString,
            ["SytadexNsi:QueueExecutorCount"] = "1",
        };
        foreach (var (key, value) in settings)
            all[key] = value;
        foreach (var (key, value) in all)
            start.ArgumentList.Add($"--{key}={value}");

        _process = new Process { StartInfo = start };
        _process.OutputDataReceived += (_, e) => { lock (_output) _output.AppendLine(e.Data); };
        _process.ErrorDataReceived += (_, e) => { lock (_output) _output.AppendLine(e.Data); };
        _process.Start();
        _process.BeginOutputReadLine();
        _process.BeginErrorReadLine();
        Client = new HttpClient { BaseAddress = new Uri(Url) };
    }

    /// <summary>Starts a peer; <see cref="WaitUntilHealthyAsync"/> waits for it to answer.</summary>
    public static NsiPeer Start(IDictionary<string, string>? settings = null) => new(settings ?? new Dictionary<string, string>());

    /// <summary>Waits (at most 90 s) until the peer answers /health.</summary>
    public async Task WaitUntilHealthyAsync()
    {
        var deadline = DateTime.UtcNow.AddSeconds(90);
        while (DateTime.UtcNow < deadline && !_process.HasExited)
        {
            try
            {
                if ((await Client.GetAsync("health")).IsSuccessStatusCode)
                    return;
            }
            catch (HttpRequestException)
            {
            }
            await Task.Delay(250);
        }
        throw new InvalidOperationException($"The peer did not start:\n{Output}");
    }

    /// <summary>What the peer wrote to its console.</summary>
    public string Output
    {
        get { lock (_output) return _output.ToString(); }
    }

    /// <summary>Runs a statement on the peer's database and returns the first value it yields.</summary>
    public async Task<object?> ScalarAsync(string sql, params object[] parameters)
    {
        await using var connection = new NpgsqlConnection(ConnectionString);
        await connection.OpenAsync();
        await using var command = new NpgsqlCommand(sql, connection);
        foreach (var parameter in parameters)
            command.Parameters.Add(new NpgsqlParameter { Value = parameter });
        return await command.ExecuteScalarAsync();
    }

    public async ValueTask DisposeAsync()
    {
        Client.Dispose();
        if (!_process.HasExited)
        {
            _process.Kill(true);
            await _process.WaitForExitAsync();
        }
        _process.Dispose();
        NpgsqlConnection.ClearAllPools();
        ExecuteOnServer($"drop database if exists \"{DatabaseName}\" with (force)");
    }

    private static void ExecuteOnServer(string sql)
    {
        using var connection = new NpgsqlConnection($"{NsiProgramFactory.ServerConnectionString};Database=postgres");
        connection.Open();
        using var command = new NpgsqlCommand(sql, connection);
        command.ExecuteNonQuery();
    }
}
