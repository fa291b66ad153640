using System.Net;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Sytadex.Nsi.Dto.KafkaEvent;
using Sytadex.Nsi.Tests.Infrastructure;

namespace Sytadex.Nsi.Tests.Kafka;

public class KafkaPublishTests : IClassFixture<KafkaBrokerFixture>
{
    private readonly KafkaBrokerFixture _broker;

    public KafkaPublishTests(KafkaBrokerFixture broker)
    {
        _broker = broker;
    }

    [Fact]
    public async Task QueuePublishRefbook_publishes_one_event_per_record_with_isLast_then_marks_audit_published()
    {
        await using var factory = new NsiProgramFactory();
        _broker.AddProducerSettings(factory.Settings, ".p1");
        var client = factory.CreateClient();
        await factory.ScalarAsync("insert into nsi.unit(code, name) values ('1', 'старая'), ('2', 'новая')");
        await factory.ScalarAsync("update nsi_service.audit_log set is_published = true where table_name = 'unit' and table_pk = 1");

        // Only new: the one record with an unpublished change, to nsi.<code><Suffix>; then nothing is left.
        var response = await client.PostAsJsonAsync("/kafkaEvent/queuePublishRefbook", new { refbookCode = "unit", type = KafkaEventPublishRefbookTypeEnum.New });
        Assert.True(response.IsSuccessStatusCode, await response.Content.ReadAsStringAsync());
        Assert.Equal("CompleteState", (await QueueTaskWait.EndAsync(factory, await response.Content.ReadFromJsonAsync<Guid>())).State);
        var messages = _broker.Read("nsi.unit.p1", 1);
        var message = Assert.Single(messages);
        Assert.Equal("unit", KafkaBrokerFixture.Header(message, "eventName"));
        Assert.Equal("true", KafkaBrokerFixture.Header(message, "isLast"));
        var kafkaEvent = JsonNode.Parse(message.Value)!;
        Assert.Equal("Publish", (string?)kafkaEvent["eventType"]);
        Assert.Equal("1.0", (string?)kafkaEvent["modelVersion"]);
        Assert.Equal("новая", (string?)kafkaEvent["eventData"]!["name"]);
        Assert.Equal(0L, await factory.ScalarAsync("select count(*) from nsi_service.audit_log where table_name = 'unit' and not is_published"));
        response = await client.PostAsJsonAsync("/kafkaEvent/queuePublishRefbook", new { refbookCode = "unit", type = KafkaEventPublishRefbookTypeEnum.New });
        Assert.Equal(HttpStatusCode.NoContent, response.StatusCode);

        // Full export of every record to the given topic, under the given event name, isLast on the last only.
        response = await client.PostAsJsonAsync("/kafkaEvent/queuePublishRefbook", new { refbookCode = "unit", type = KafkaEventPublishRefbookTypeEnum.FullExport, topicName = "mis.units", eventName = "units" });
        Assert.Equal("CompleteState", (await QueueTaskWait.EndAsync(factory, await response.Content.ReadFromJsonAsync<Guid>())).State);
        messages = _broker.Read("mis.units.p1", 2);
        Assert.Equal(2, messages.Count);
        Assert.All(messages, m => Assert.Equal("units", KafkaBrokerFixture.Header(m, "eventName")));
        Assert.Equal([null, "true"], messages.Select(m => KafkaBrokerFixture.Header(m, "isLast")));
        Assert.Equal(["1", "2"], messages.Select(m => (string?)JsonNode.Parse(m.Value)!["eventData"]!["code"]));
    }
}
