// Stand-in for Microsoft SQL Server (the "SyreRex" database), which can't be had here. It speaks only as much
// of the TDS protocol as System.Data.SqlClient needs for the statements the program sends (pre-login and login
// without encryption, SQL batches, sp_executesql calls, begin/commit/rollback, result rows, errors) and runs
// each statement on a PostgreSQL database, changing only the T-SQL forms those statements use.
// Usage: SqlServer <PostgreSQL connection string> [port]. Prints its address (127.0.0.1:port) on the first line
// and runs until stopped; clients connect with "Data Source=127.0.0.1,<port>;Encrypt=False;…".
using System.Net;
using System.Net.Sockets;
using SqlServer;

var listener = new TcpListener(IPAddress.Loopback, args.Length > 1 ? int.Parse(args[1]) : 0);
listener.Start();
Console.WriteLine($"127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}");

using var stopped = new CancellationTokenSource();
Console.CancelKeyPress += (_, e) =>
{
    e.Cancel = true;
    stopped.Cancel();
};
AppDomain.CurrentDomain.ProcessExit += (_, _) => stopped.Cancel();

try
{
    while (true)
    {
        var client = await listener.AcceptTcpClientAsync(stopped.Token);
        _ = Task.Run(() => new TdsSession(client, args[0]).RunAsync());
    }
}
catch (OperationCanceledException)
{
}
