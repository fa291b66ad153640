/*
 * Runs two instances of the program against one broker. The peer publishes full exports of its trn
 * and rzn_gnvlp refbooks to topics ending in ".a". The local instance has the peer configured as a
 * Kafka data source and consumes those exports. The test seeds both databases, triggers the
 * exports through the peer's HTTP queue, and polls the local database until the merged rows and a
 * protocol's side effect appear. It then reads the local topic ending in ".b" to check what the
 * local instance republished.
 */
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Sytadex.Nsi.Dto.KafkaEvent;
using Sytadex.Nsi.Tests.Infrastructure;

namespace Sytadex.Nsi.Tests.Kafka;

/// <summary>
/// One broker fixture instance serves every test in this class.
/// </summary>
public class KafkaConsumerTests : IClassFixture<KafkaBrokerFixture>
{
    private readonly KafkaBrokerFixture _broker;

    public KafkaConsumerTests(KafkaBrokerFixture broker)
    {
        _broker = broker;
    }

    [Fact]
    public async Task KafkaConsumer_applies_the_peers_refbook_events_to_the_local_mis_table_then_runs_protocols_and_republishes()
    {
        // The consumer subscribes to a topic pattern: a topic is seen if it exists when the consumer starts
        // (a later one only at the next metadata refresh).
        _broker.CreateTopic("nsi.trn.a");
        _broker.CreateTopic("nsi.rzn_gnvlp.a");
        await using var peer = new NsiProgramFactory();
        // The peer publishes with the ".a" suffix of the topics created above, while the local
        // instance gets ".b", so its republished events land on topics apart from its input.
        _broker.AddProducerSettings(peer.Settings, ".a");
        var peerClient = peer.CreateClient();
        await using var local = new NsiProgramFactory();
        _broker.AddProducerSettings(local.Settings, ".b");
        local.Settings["SytadexNsi:NsiSytadex:DataSources:0:Name"] = "peer";
        local.Settings["SytadexNsi:NsiSytadex:DataSources:0:Suffix"] = "peer";
        local.Settings["SytadexNsi:NsiSytadex:DataSources:0:Kafka:GroupId"] = "local";
        local.Settings["SytadexNsi:NsiSytadex:DataSources:0:Kafka:BootstrapServers"] = _broker.BootstrapServers;
        // Creating a client starts the local host and with it the consumer, so the returned client
        // is not kept.
        local.CreateClient();

        // Both know the recipe form by its guid; the local trn holds an older copy of the peer's first record.
        var recipeFormGuid = Guid.NewGuid();
        var trnGuid = Guid.NewGuid();
        foreach (var program in new[] { peer, local })
            await program.ScalarAsync("insert into nsi.recipe_form(code, name, recipe_form_guid) values ('107', 'Бланк 107', $1)", recipeFormGuid);
        await local.ScalarAsync("insert into nsi.recipe_form(code, name) values ('148', 'Бланк 148')");
        await local.ScalarAsync("insert into nsi.trn(trn_guid, code, name) values ($1, 'a', 'Аспирин (старое)')", trnGuid);
        // The peer has only one recipe form, so the select yields a single id and both peer trn
        // rows point at form '107'.
        await peer.ScalarAsync("insert into nsi.trn(trn_guid, code, name, recipe_form_id) select $1, 'a', 'Аспирин', recipe_form_id from nsi.recipe_form", trnGuid);
        await peer.ScalarAsync("insert into nsi.trn(code, name, recipe_form_id) select 'b', 'Бромгексин', recipe_form_id from nsi.recipe_form");
        // Raises the peer's trn version, and the local side is later expected to report 1.1.
        await peer.ScalarAsync("call nsi_service.prc_mis_refbook_minor_up('trn', 1)");
        // Prices: a comment the peer has cleared, and a new record with a fractional pack number.
        var priceGuid = Guid.NewGuid();
        await local.ScalarAsync("insert into nsi.rzn_gnvlp(rzn_gnvlp_guid, code, comment) values ($1, 'R1', 'старое')", priceGuid);
        // On the peer, R1 has no comment and a null pack number, so after import concat_ws reduces
        // it to just "R1" and the local comment is gone.
        await peer.ScalarAsync("insert into nsi.rzn_gnvlp(rzn_gnvlp_guid, code, pack_number) values ($1, 'R1', null), (gen_random_uuid(), 'R2', 2.5)", priceGuid);
        // Adds a local protocol run by changes to trn. Its script inserts an nsi.lf row with code
        // 'trn', which the test polls for as the sign that consumption and protocols have run.
        await local.ScalarAsync(
            "insert into nsi_service.protocol(name, ts_last_change, data) values ('trn изменён', now(), $1::jsonb)",
            """{"Name": "trn изменён", "RunEvents": [{"!t": "MisRefbookEntityChangeProtocolRunEvent", "MisRefbookCode": "trn", "Disabled": false}], "Acts": [{"!t": "ScriptProtocolAct", "Script": "insert into nsi.lf(code, name) values ('trn', 'изменён')"}]}""");

        var response = await peerClient.PostAsJsonAsync("/kafkaEvent/queuePublishRefbook", new { refbookCode = "trn", type = KafkaEventPublishRefbookTypeEnum.FullExport });
        // EndAsync waits for the queue task whose id the endpoint returned, and the export must
        // reach CompleteState before the next one is queued.
        Assert.Equal("CompleteState", (await QueueTaskWait.EndAsync(peer, await response.Content.ReadFromJsonAsync<Guid>())).State);
        response = await peerClient.PostAsJsonAsync("/kafkaEvent/queuePublishRefbook", new { refbookCode = "rzn_gnvlp", type = KafkaEventPublishRefbookTypeEnum.FullExport });
        Assert.Equal("CompleteState", (await QueueTaskWait.EndAsync(peer, await response.Content.ReadFromJsonAsync<Guid>())).State);

        // A single 30-second deadline bounds both polling loops below.
        var until = DateTime.UtcNow.AddSeconds(30);
        while (DateTime.UtcNow < until && 0L.Equals(await local.ScalarAsync("select count(*) from nsi.lf where code = 'trn'")))
            await Task.Delay(300);
        // 'a' keeps its guid but takes the peer's name, 'b' is inserted, and both end up referring
        // to form '107'.
        Assert.Equal(
            $"a Аспирин {trnGuid} 107;b Бромгексин 107",
            await local.ScalarAsync("select string_agg(concat_ws(' ', t.code, t.name, case when t.code = 'a' then t.trn_guid::text end, r.code), ';' order by t.code) from nsi.trn t left join nsi.recipe_form r using (recipe_form_id)"));
        Assert.Equal("1.1", await local.ScalarAsync("select max(major || '.' || minor) from nsi_service.refbook_version join nsi_service.refbook using (refbook_id) where code = 'trn'"));
        // Two trn records changed, yet exactly one lf row is expected.
        Assert.Equal(1L, await local.ScalarAsync("select count(*) from nsi.lf where code = 'trn'"));
        const string prices = "select string_agg(concat_ws(' ', code, comment, pack_number), ';' order by code) from nsi.rzn_gnvlp";
        // Prices arrive on their own topic, so they are polled separately until both records
        // match.
        while (DateTime.UtcNow < until && !"R1;R2 2.5".Equals(await local.ScalarAsync(prices)))
            await Task.Delay(300);
        Assert.Equal("R1;R2 2.5", await local.ScalarAsync(prices));

        var republished = _broker.Read("nsi.trn.b", 2);
        // The two messages are sorted because their order on the topic is not checked.
        Assert.Equal(["Insert", "Update"], republished.Select(m => (string?)JsonNode.Parse(m.Value)!["eventType"]).Order());
        // Each republished payload identifies its recipe form by guid.
        Assert.All(republished, m => Assert.Equal(recipeFormGuid, JsonNode.Parse(m.Value)!["eventData"]!["recipeFormGuid"]!.GetValue<Guid>()));
    }
}
