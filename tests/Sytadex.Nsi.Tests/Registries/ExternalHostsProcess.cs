using System.Diagnostics;

namespace Sytadex.Nsi.Tests.Registries;

/// <summary>
/// Starts the stand-in stubs/ExternalHosts (its built dll) on a free port of 127.0.0.1 with the registries'
/// data files of this folder, gives the settings that point the program at it, and stops it.
/// </summary>
public sealed class ExternalHostsProcess : IDisposable
{
    private readonly Process _process;

    public string Address { get; }

    public ExternalHostsProcess()
    {
        var output = new DirectoryInfo(AppContext.BaseDirectory);
        var root = output;
        while (!File.Exists(Path.Combine(root.FullName, "Sytadex.Nsi.sln")))
            root = root.Parent!;
        var data = Path.Combine(root.FullName, "tests", "Sytadex.Nsi.Tests", "Registries");
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
        foreach (var argument in new[]
                 {
                     Path.Combine(root.FullName, "stubs", "ExternalHosts", "bin", output.Parent!.Name, output.Name, "ExternalHosts.dll"),
                     "--urls", "http://127.0.0.1:0",
                     "--frnsi", Path.Combine(data, "frnsi.json"),
                     "--ffoms", Path.Combine(data, "ffoms.json"),
                 })
            start.ArgumentList.Add(argument);

        var address = new TaskCompletionSource<string>();
        _process = new Process { StartInfo = start };
        _process.OutputDataReceived += (_, e) =>
        {
            if (e.Data is null)
                address.TrySetException(new InvalidOperationException("ExternalHosts stopped before it listened"));
            else if (e.Data.StartsWith("http://"))
                address.TrySetResult(e.Data);
        };
        _process.Start();
        _process.BeginOutputReadLine();
        Address = address.Task.WaitAsync(TimeSpan.FromSeconds(30)).GetAwaiter().GetResult();
    }

    /// <summary>Settings of the program for the registries the stand-in serves.</summary>
    public Dictionary<string, string?> Settings => new()
    {
        ["SytadexNsi:NsiRosminzdrav:Url"] = $"{Address}/frnsi/",
        ["SytadexNsi:NsiRosminzdrav:Token"] = "test-key",
        ["SytadexNsi:NsiFfoms:Url"] = $"{Address}/ffoms/",
        ["SytadexNsi:NsiFfoms:PortalUrl"] = $"{Address}/ffoms-portal/",
    };

    public void Dispose()
    {
        _process.Kill();
        _process.WaitForExit();
        _process.Dispose();
    }
}
