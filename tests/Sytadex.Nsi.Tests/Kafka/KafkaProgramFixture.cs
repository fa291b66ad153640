using Sytadex.Nsi.Tests.Infrastructure;

namespace Sytadex.Nsi.Tests.Kafka;

/// <summary>
/// The stand-in broker and one program whose producer is pointed at it (topic suffix ".p"), shared by a test class;
/// each test works on refbooks of its own.
/// </summary>
public class KafkaProgramFixture : KafkaBrokerFixture
{
    public const string Suffix = ".p";

    public NsiProgramFactory Program { get; } = new();

    public HttpClient Client { get; }

    public KafkaProgramFixture()
    {
        AddProducerSettings(Program.Settings, Suffix);
        // The peer whose packages it imports (no consumer of it).
        Program.Settings["SytadexNsi:NsiSytadex:DataSources:0:Name"] = "peer";
        Program.Settings["SytadexNsi:NsiSytadex:DataSources:0:Suffix"] = "peer";
        Client = Program.CreateClient();
    }

    public override void Dispose()
    {
        Program.DisposeAsync().AsTask().GetAwaiter().GetResult();
        base.Dispose();
    }
}
