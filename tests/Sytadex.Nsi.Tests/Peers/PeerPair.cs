using Sytadex.Nsi.Tests.Infrastructure;

namespace Sytadex.Nsi.Tests.Peers;

/// <summary>
/// Two running instances of the program, each on its own fresh database: the peer (its own process on a real
/// port) and the local one (in the test process), which knows the peer as a data source with suffix "p".
/// </summary>
public class PeerPair : IAsyncLifetime
{
    /// <summary>
    /// The peer's data source name, one per pair: packages loaded from a peer go to temporary files named after
    /// it, which pairs running side by side must not share.
    /// </summary>
    public string DataSourceName { get; } = $"peer{Guid.NewGuid():N}"[..12];

    public NsiPeer Peer { get; private set; } = null!;

    public NsiProgramFactory Local { get; } = new();

    public HttpClient LocalClient { get; private set; } = null!;

    /// <summary>Settings given to the peer on top of its database.</summary>
    protected virtual IDictionary<string, string> PeerSettings => new Dictionary<string, string>();

    /// <summary>Settings given to the local program on top of the data source.</summary>
    protected virtual IDictionary<string, string> LocalSettings => new Dictionary<string, string>();

    public async Task InitializeAsync()
    {
        // Both start at once: the local program needs only the peer's address until it is asked something.
        Peer = NsiPeer.Start(PeerSettings);
        Local.Settings["SytadexNsi:NsiSytadex:DataSources:0:Name"] = DataSourceName;
        Local.Settings["SytadexNsi:NsiSytadex:DataSources:0:Suffix"] = "p";
        Local.Settings["SytadexNsi:NsiSytadex:DataSources:0:NsiApiUrl"] = Peer.Url;
        foreach (var (key, value) in LocalSettings)
            Local.Settings[key] = value;
        var localStart = Task.Run(Local.CreateClient);
        await Peer.WaitUntilHealthyAsync();
        LocalClient = await localStart;
    }

    public virtual async Task DisposeAsync()
    {
        await Local.DisposeAsync();
        await Peer.DisposeAsync();
    }

    /// <summary>
    /// Waits (at most 60 s) until no queue task of a database is waiting or running, and returns every task's
    /// description with its state and error message, in the order they were queued.
    /// </summary>
    public static async Task<List<(string Description, int State, string? Error)>> WaitForQueueAsync(string connectionString)
    {
        await using var connection = new Npgsql.NpgsqlConnection(connectionString);
        await connection.OpenAsync();
        for (var i = 0; i < 120; i++)
        {
            await using var pending = new Npgsql.NpgsqlCommand("select count(*) from nsi_service.queue_task where state in (0, 1)", connection);
            if ((long)(await pending.ExecuteScalarAsync())! == 0)
                break;
            await Task.Delay(500);
        }
        await using var command = new Npgsql.NpgsqlCommand(
            "select description, state, convert_from(result, 'utf8')::json->>'Message' from nsi_service.queue_task order by queue_task_id", connection);
        await using var reader = await command.ExecuteReaderAsync();
        var tasks = new List<(string, int, string?)>();
        while (await reader.ReadAsync())
            tasks.Add((reader.GetString(0), reader.GetInt32(1), reader.IsDBNull(2) ? null : reader.GetString(2)));
        return tasks;
    }
}
