/*
 * Publishes a refbook Kafka event of type MisMkRefbook for MisRefbookCode through the context's
 * KafkaEventService, honouring the cancellation token.
 */
using Sytadex.Nsi.Dto.KafkaEvent;
using Sytadex.Nsi.Dto.PublishEvent;

namespace Sytadex.Nsi.Application.Protocol.Act;

public class MisRefbookKafkaProducerProtocolAct : ProtocolActBase
{
    public string MisRefbookCode { get; set; }

    public override async Task ExecuteAsync(ProtocolContext protocolContext, CancellationToken cancellationToken)
    {
        await protocolContext.KafkaEventService.PublishRefbookAsync(new KafkaEventPublishRefbookRequest
        {
            RefbookCode = MisRefbookCode,
            Type = KafkaEventPublishRefbookTypeEnum.MisMkRefbook
        }, cancellationToken);
    }
}
