/*
 * Run event subtype that points to another protocol by its Guid, beside the base Disabled flag.
 */
namespace Sytadex.Nsi.Application.Protocol.RunEvent;

public class ProtocolSuccessExecuteProtocolRunEvent : ProtocolRunEventBase
{
    public Guid ProtocolGuid { get; set; }
}
