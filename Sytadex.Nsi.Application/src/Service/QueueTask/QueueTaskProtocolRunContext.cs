/*
 * Read-only references to a protocol id, named values and named file contents in bytes. The
 * dictionaries are kept as given, so entries can still be changed through them.
 */
using Sytadex.Nsi.Application.Protocol.Values;

namespace Sytadex.Nsi.Application.Service.QueueTask;

public class QueueTaskProtocolRunContext
{
    public int ProtocolId { get; }
    
    public Dictionary<string, ProtocolValueContextBase> Values { get; }

    public Dictionary<string, byte[]> Files { get; }

    public QueueTaskProtocolRunContext(int protocolId, Dictionary<string, ProtocolValueContextBase> values, Dictionary<string, byte[]> files)
    {
        ProtocolId = protocolId;
        Values = values;
        Files = files;
    }
}
