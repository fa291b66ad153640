namespace Sytadex.Nsi.Tests.Peers;

/// <summary>A peer pair whose peer writes its export packages where appsettings.json puts them, "packages" in its working directory.</summary>
public class PackagePair : PeerPair
{
    public string PackageDirectory { get; } = Path.Combine(AppContext.BaseDirectory, "packages");
}
