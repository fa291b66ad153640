// Stand-in for a Kafka broker, which can't be had here: librdkafka's own mock cluster with one broker,
// started through Confluent.Kafka. Prints the bootstrap address (127.0.0.1:port) on the first line and runs
// until stopped; other processes produce to it and consume from it with the real client.
using Confluent.Kafka;

var config = new AdminClientConfig();
config.Set("test.mock.num.brokers", "1");

// The mock cluster lives as long as the client that started it.
using var admin = new AdminClientBuilder(config).Build();
var broker = admin.GetMetadata(TimeSpan.FromSeconds(10)).Brokers.Single();
Console.WriteLine($"{broker.Host}:{broker.Port}");

using var stopped = new ManualResetEventSlim();
Console.CancelKeyPress += (_, e) =>
{
    e.Cancel = true;
    stopped.Set();
};
AppDomain.CurrentDomain.ProcessExit += (_, _) => stopped.Set();
stopped.Wait();
