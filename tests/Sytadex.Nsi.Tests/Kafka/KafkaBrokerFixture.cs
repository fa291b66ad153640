using System.Diagnostics;
using System.Text;
using System.Text.Json.Nodes;
using Confluent.Kafka;

namespace Sytadex.Nsi.Tests.Kafka;

/// <summary>
/// Starts the stand-in broker (stubs/KafkaBroker, built with the solution) once per test class, reads its
/// bootstrap address and stops it afterwards; reads back what the program sent to a topic.
/// </summary>
public class KafkaBrokerFixture : IDisposable
{
    private readonly Process _process;

    public string BootstrapServers { get; }

    public KafkaBrokerFixture()
    {
        var outputDirectory = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
        var root = outputDirectory;
        while (!File.Exists(Path.Combine(root.FullName, "Sytadex.Nsi.sln")))
            root = root.Parent!;
        var broker = Path.Combine(root.FullName, "stubs", "KafkaBroker", "bin", outputDirectory.Parent!.Name, outputDirectory.Name, "KafkaBroker.dll");

        _process = Process.Start(new ProcessStartInfo("dotnet", $"\"{broker}\"")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        })!;
        _process.ErrorDataReceived += (_, _) => { };
        _process.BeginErrorReadLine();
        BootstrapServers = _process.StandardOutput.ReadLine()!;
    }

    /// <summary>Settings of the program's producer pointed at the stand-in, the set the README names.</summary>
    public void AddProducerSettings(Dictionary<string, string?> settings, string suffix)
    {
        settings["SytadexNsi:Kafka:BootstrapServers"] = BootstrapServers;
        settings["SytadexNsi:Kafka:ApplicationId"] = "nsi-test";
        settings["SytadexNsi:Kafka:Suffix"] = suffix;
        settings["SytadexNsi:Kafka:BatchSize"] = "100000";
        settings["SytadexNsi:Kafka:QueueBufferingMaxKbytes"] = "10240";
    }

    /// <summary>Creates a topic on the stand-in (which creates a topic a producer asks about).</summary>
    public void CreateTopic(string topic)
    {
        using var admin = new AdminClientBuilder(new AdminClientConfig { BootstrapServers = BootstrapServers }).Build();
        admin.GetMetadata(topic, TimeSpan.FromSeconds(10));
    }

    /// <summary>
    /// Reads a topic from its start until <paramref name="count"/> messages came (and any more within a second) or 20 s
    /// passed; the topic is created first if the program has not yet sent to it. The stand-in gives a topic several
    /// partitions and messages without a key are spread over them, so they are returned in the order of their eventDateTime.
    /// </summary>
    public List<Message<Ignore, string>> Read(string topic, int count)
    {
        CreateTopic(topic);
        using var consumer = new ConsumerBuilder<Ignore, string>(new ConsumerConfig
        {
            BootstrapServers = BootstrapServers,
            GroupId = Guid.NewGuid().ToString(),
            AutoOffsetReset = AutoOffsetReset.Earliest,
        }).Build();
        consumer.Subscribe(topic);
        var messages = new List<Message<Ignore, string>>();
        var until = DateTime.UtcNow.AddSeconds(20);
        while (messages.Count < count && DateTime.UtcNow < until)
        {
            var result = consumer.Consume(TimeSpan.FromMilliseconds(500));
            if (result != null)
                messages.Add(result.Message);
        }
        for (var more = consumer.Consume(TimeSpan.FromSeconds(1)); more != null; more = consumer.Consume(TimeSpan.FromSeconds(1)))
            messages.Add(more.Message);
        consumer.Close();
        return messages.OrderBy(m => JsonNode.Parse(m.Value)!["eventDateTime"]!.GetValue<DateTimeOffset>()).ToList();
    }

    public static string? Header(Message<Ignore, string> message, string name)
    {
        return message.Headers.TryGetLastBytes(name, out var value) ? Encoding.ASCII.GetString(value) : null;
    }

    public virtual void Dispose()
    {
        _process.Kill();
        _process.WaitForExit();
        _process.Dispose();
    }
}
