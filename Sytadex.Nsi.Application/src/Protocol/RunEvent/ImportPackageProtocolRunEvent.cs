/*
 * Run event subtype that carries only a RefbookCode beside the base Disabled flag.
 */
namespace Sytadex.Nsi.Application.Protocol.RunEvent;

public class ImportPackageProtocolRunEvent : ProtocolRunEventBase
{
    public string RefbookCode { get; set; }
}
