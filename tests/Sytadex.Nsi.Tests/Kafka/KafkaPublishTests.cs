using System.Net;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Microsoft.Extensions.DependencyInjection;
using Sytadex.Nsi.Application.Protocol.Values;
using Sytadex.Nsi.Application.Service.Protocol;
using Sytadex.Nsi.Dto.KafkaEvent;
using Sytadex.Nsi.Tests.Infrastructure;

namespace Sytadex.Nsi.Tests.Kafka;

public class KafkaPublishTests : IClassFixture<KafkaProgramFixture>
{
    private readonly KafkaProgramFixture _kafka;

    public KafkaPublishTests(KafkaProgramFixture kafka)
    {
        _kafka = kafka;
    }

    [Fact]
    public async Task QueuePublishRefbook_publishes_one_event_per_record_with_isLast_then_marks_audit_published()
    {
        var program = _kafka.Program;
        // The inserts leave audit_log rows for both units. Marking the row of unit 1 published
        // leaves only the change to unit 2 ('новая') unpublished.
        await program.ScalarAsync("insert into nsi.unit(code, name, full_name, print_name, measurement) values ('1', 'старая', 'старая', 'ст', 'count'), ('2', 'новая', 'новая', 'нв', 'count')");
        await program.ScalarAsync("update nsi_service.audit_log set is_published = true where table_name = 'unit' and table_pk = 1");

        // Only new: the one record with an unpublished change, to nsi.<code><Suffix>; then nothing is left (204).
        var response = await _kafka.Client.PostAsJsonAsync("/kafkaEvent/queuePublishRefbook", new { refbookCode = "unit", type = KafkaEventPublishRefbookTypeEnum.New });
        Assert.True(response.IsSuccessStatusCode, await response.Content.ReadAsStringAsync());
        // The endpoint answers with the queued task's guid. Publishing runs in the queue, so the
        // test waits for the task to end before it reads the topic.
        Assert.Equal("CompleteState", (await QueueTaskWait.EndAsync(program, await response.Content.ReadFromJsonAsync<Guid>())).State);
        var message = Assert.Single(_kafka.Read("nsi.unit" + KafkaProgramFixture.Suffix, 1));
        Assert.Equal("unit", KafkaBrokerFixture.Header(message, "eventName"));
        // With only one record to send, that message is also the last one, so it carries isLast =
        // "true".
        Assert.Equal("true", KafkaBrokerFixture.Header(message, "isLast"));
        var kafkaEvent = JsonNode.Parse(message.Value)!;
        Assert.Equal("Publish", (string?)kafkaEvent["eventType"]);
        Assert.Equal("1.0", (string?)kafkaEvent["modelVersion"]);
        Assert.Equal("новая", (string?)kafkaEvent["eventData"]!["name"]);
        // Every unit change is now marked published, so a second 'New' request finds nothing and
        // answers 204 with no task guid.
        Assert.Equal(0L, await program.ScalarAsync("select count(*) from nsi_service.audit_log where table_name = 'unit' and not is_published"));
        response = await _kafka.Client.PostAsJsonAsync("/kafkaEvent/queuePublishRefbook", new { refbookCode = "unit", type = KafkaEventPublishRefbookTypeEnum.New });
        Assert.Equal(HttpStatusCode.NoContent, response.StatusCode);

        // Full export of every record to the given topic under the given event name, isLast on the last only.
        response = await _kafka.Client.PostAsJsonAsync("/kafkaEvent/queuePublishRefbook", new { refbookCode = "unit", type = KafkaEventPublishRefbookTypeEnum.FullExport, topicName = "mis.units", eventName = "units" });
        // FullExport sends both units even though their changes are already published. topicName
        // and eventName replace the default nsi.<code> topic and the refbook code as the event
        // name.
        Assert.Equal("CompleteState", (await QueueTaskWait.EndAsync(program, await response.Content.ReadFromJsonAsync<Guid>())).State);
        var messages = _kafka.Read("mis.units" + KafkaProgramFixture.Suffix, 2);
        Assert.All(messages, m => Assert.Equal("units", KafkaBrokerFixture.Header(m, "eventName")));
        // Only the final message carries the isLast header; the first has none, which reads as
        // null. The records come in code order, 1 then 2.
        Assert.Equal([null, "true"], messages.Select(m => KafkaBrokerFixture.Header(m, "isLast")));
        Assert.Equal(["1", "2"], messages.Select(m => (string?)JsonNode.Parse(m.Value)!["eventData"]!["code"]));
    }

    [Fact]
    public async Task PublishLastRefbookRecord_publishes_the_latest_change_with_the_foreign_guid_and_marks_it_published()
    {
        var program = _kafka.Program;
        var recipeFormGuid = Guid.NewGuid();
        await program.ScalarAsync("insert into nsi.recipe_form(recipe_form_guid, code, name) values ($1, '107', 'Бланк 107')", recipeFormGuid);
        // The trn row points at the recipe form by its local recipe_form_id.
        var trnId = (int)(await program.ScalarAsync("insert into nsi.trn(code, name, recipe_form_id) select 'a', 'Аспирин', recipe_form_id from nsi.recipe_form returning trn_id"))!;
        // The update has no where clause, but it touches only the one trn row, which gives trn a
        // second audit_log row.
        await program.ScalarAsync("update nsi.trn set name = 'Аспирин Кардио'");

        var response = await _kafka.Client.PostAsJsonAsync("/auditLog/publishLastRefbookRecord", new { refbookCode = "trn", refbookPk = trnId });
        Assert.True(response.IsSuccessStatusCode, await response.Content.ReadAsStringAsync());

        var message = Assert.Single(_kafka.Read("nsi.trn" + KafkaProgramFixture.Suffix, 1));
        var kafkaEvent = JsonNode.Parse(message.Value)!;
        // The published event is the latest change, the update, so its type is Update and it
        // carries the new name.
        Assert.Equal("Update", (string?)kafkaEvent["eventType"]);
        Assert.Equal("Аспирин Кардио", (string?)kafkaEvent["eventData"]!["name"]);
        // The event refers to the recipe form by its guid, not by the local recipe_form_id.
        Assert.Equal(recipeFormGuid, kafkaEvent["eventData"]!["recipeFormGuid"]!.GetValue<Guid>());
        // Audit rows are listed newest first. "true,false" means only the update was marked
        // published and the earlier insert stayed unpublished.
        Assert.Equal("true,false", await program.ScalarAsync("select string_agg(is_published::text, ',' order by audit_log_id desc) from nsi_service.audit_log where table_name = 'trn'"));
    }

    [Fact]
    public async Task MisRefbookKafkaProducerProtocolAct_publishes_its_refbook()
    {
        var program = _kafka.Program;
        await program.ScalarAsync("insert into nsi.lf(code, name) values ('t', 'Таблетки'), ('k', 'Капсулы')");
        // The protocol's JSON holds one act, of type MisRefbookKafkaProducerProtocolAct, for
        // refbook lf.
        var protocolId = (int)(await program.ScalarAsync(
            "insert into nsi_service.protocol(name, ts_last_change, data) values ('lf в kafka', now(), $1::jsonb) returning protocol_id",
            """{"Name": "lf в kafka", "Acts": [{"!t": "MisRefbookKafkaProducerProtocolAct", "MisRefbookCode": "lf"}]}"""))!;

        // A scope is created to resolve ProtocolService outside any HTTP request. The empty
        // dictionary gives the protocol no input values.
        using (var scope = program.Services.CreateScope())
            await scope.ServiceProvider.GetRequiredService<ProtocolService>().ExecuteAsync(protocolId, new Dictionary<string, ProtocolValueContextBase>());

        var messages = _kafka.Read("nsi.lf" + KafkaProgramFixture.Suffix, 2);
        // Both lf records are published in insertion order, t then k. Afterwards none of their
        // audit rows is left unpublished.
        Assert.Equal(["t", "k"], messages.Select(m => (string?)JsonNode.Parse(m.Value)!["eventData"]!["code"]));
        Assert.Equal(0L, await program.ScalarAsync("select count(*) from nsi_service.audit_log where table_name = 'lf' and not is_published"));
    }

    [Fact]
    public async Task Import_package_with_kafkaPublish_publishes_its_changes()
    {
        // A peer exports its mnn records as a package, which the program imports and publishes.
        await using var peer = new NsiProgramFactory();
        // A second in-process program stands in for the peer. It creates an mnn export group,
        // generates that group's package, lists it and downloads its zip.
        var peerClient = peer.CreateClient();
        await peer.ScalarAsync("insert into nsi.mnn(code, name) values ('1', 'Парацетамол'), ('2', 'Ибупрофен')");
        var refbookId = await peer.ScalarAsync("select refbook_id from nsi_service.refbook where code = 'mnn'");
        var group = await (await peerClient.PostAsJsonAsync("/exportPackageGroup", new { name = "mnn", refbookIds = new[] { refbookId } })).Content.ReadFromJsonAsync<JsonObject>();
        var response = await peerClient.PostAsJsonAsync("/exportPackage/generate", new { exportPackageGroupId = (int)group!["id"]!, refbookCodes = new[] { "mnn" } });
        Assert.Equal("CompleteState", (await QueueTaskWait.EndAsync(peer, await response.Content.ReadFromJsonAsync<Guid>())).State);
        var packages = await peerClient.GetFromJsonAsync<JsonObject>($"/exportPackage/view?exportPackageGroupId={group["id"]}&pageNumber=1&pageSize=10");
        response = await peerClient.PostAsJsonAsync("/exportPackage/download", new { exportPackageId = (int)packages!["items"]![0]!["id"]! });
        var zip = await response.Content.ReadAsByteArrayAsync();

        // The whole zip goes up as chunk 0. queueDownload then imports it under that file name,
        // and kafkaPublish = true asks for its changes to be published.
        using var form = new MultipartFormDataContent { { new ByteArrayContent(zip), "File", "mnn_1.zip" }, { new StringContent("0"), "ChunkIndex" } };
        (await _kafka.Client.PostAsync("/importPackage/chunkDownload", form)).EnsureSuccessStatusCode();
        response = await _kafka.Client.PostAsJsonAsync("/importPackage/queueDownload", new { kafkaPublish = true, fileName = "mnn_1.zip" });
        var end = await QueueTaskWait.EndAsync(_kafka.Program, await response.Content.ReadFromJsonAsync<Guid>());
        // On failure the task's result text is shown as the assertion message.
        Assert.True(end.State == "CompleteState", end.Result);

        var messages = _kafka.Read("nsi.mnn" + KafkaProgramFixture.Suffix, 2);
        // Both records arrive as Insert events. They are sorted before comparing, so the order in
        // which the import publishes them does not matter.
        Assert.Equal(["Insert:Ибупрофен", "Insert:Парацетамол"], messages.Select(m => JsonNode.Parse(m.Value)!).Select(e => $"{e["eventType"]}:{e["eventData"]!["name"]}").Order());
    }
}
