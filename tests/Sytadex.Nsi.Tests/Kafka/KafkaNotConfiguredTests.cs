/*
 * Starts the program with no Kafka settings and checks that the empty producer and the empty event
 * service are registered. It then drives three paths that would publish to Kafka: a queued full
 * export of the unit refbook, the publish of the last record of one inserted unit, and a protocol
 * whose single act is a Kafka producer for unit. Each must finish without an error, and the queued
 * export task must end in CompleteState.
 */
using System.Net.Http.Json;
using Microsoft.Extensions.DependencyInjection;
using Sytadex.Nsi.Application.Protocol.Values;
using Sytadex.Nsi.Application.Service.Kafka;
using Sytadex.Nsi.Application.Service.Protocol;
using Sytadex.Nsi.Dto.KafkaEvent;
using Sytadex.Nsi.Tests.Infrastructure;

namespace Sytadex.Nsi.Tests.Kafka;

public class KafkaNotConfiguredTests
{
    [Fact]
    public async Task Without_Kafka_settings_the_empty_services_send_nothing_and_every_publish_job_completes()
    {
        await using var program = new NsiProgramFactory();
        var client = program.CreateClient();
        using (var scope = program.Services.CreateScope())
        {
            Assert.IsType<EmptyKafkaProducer>(scope.ServiceProvider.GetRequiredService<IKafkaProducer>());
            Assert.IsType<EmptyKafkaEventService>(scope.ServiceProvider.GetRequiredService<IKafkaEventService>());
        }
        // One unit row gives the export a record to send, and its returned key becomes the
        // refbookPk used below.
        var unitId = (int)(await program.ScalarAsync("insert into nsi.unit(code, name, full_name, print_name, measurement) values ('1', 'шт', 'штука', 'шт', 'count') returning unit_id"))!;

        var response = await client.PostAsJsonAsync("/kafkaEvent/queuePublishRefbook", new { refbookCode = "unit", type = KafkaEventPublishRefbookTypeEnum.FullExport });
        Assert.True(response.IsSuccessStatusCode, await response.Content.ReadAsStringAsync());
        Assert.Equal("CompleteState", (await QueueTaskWait.EndAsync(program, await response.Content.ReadFromJsonAsync<Guid>())).State);

        response = await client.PostAsJsonAsync("/auditLog/publishLastRefbookRecord", new { refbookCode = "unit", refbookPk = unitId });
        Assert.True(response.IsSuccessStatusCode, await response.Content.ReadAsStringAsync());

        // $1 takes the JSON passed as the next argument; '!t' names the class of the act.
        var protocolId = (int)(await program.ScalarAsync(
            "insert into nsi_service.protocol(name, ts_last_change, data) values ('unit в kafka', now(), $1::jsonb) returning protocol_id",
            """{"Name": "unit в kafka", "Acts": [{"!t": "MisRefbookKafkaProducerProtocolAct", "MisRefbookCode": "unit"}]}"""))!;
        using (var scope = program.Services.CreateScope())
            await scope.ServiceProvider.GetRequiredService<ProtocolService>().ExecuteAsync(protocolId, new Dictionary<string, ProtocolValueContextBase>());
    }
}
