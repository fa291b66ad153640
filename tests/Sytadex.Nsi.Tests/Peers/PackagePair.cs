namespace Sytadex.Nsi.Tests.Peers;

/// <summary>A peer pair whose peer writes its export packages into a folder of its own, removed afterwards.</summary>
public class PackagePair : PeerPair
{
    public string PackageDirectory { get; } = Path.Combine(Path.GetTempPath(), $"nsi_packages_{Guid.NewGuid():N}");

    protected override IDictionary<string, string> PeerSettings => new Dictionary<string, string>
    {
        ["SytadexNsi:PackageDirectory"] = PackageDirectory,
    };

    public override async Task DisposeAsync()
    {
        await base.DisposeAsync();
        if (Directory.Exists(PackageDirectory))
            Directory.Delete(PackageDirectory, true);
    }
}
