/*
 * Run event subtype that carries only a MisRefbookCode beside the base Disabled flag.
 */
namespace Sytadex.Nsi.Application.Protocol.RunEvent;

public class MisRefbookEntityChangeProtocolRunEvent : ProtocolRunEventBase
{
    public string MisRefbookCode { get; set; }
}
