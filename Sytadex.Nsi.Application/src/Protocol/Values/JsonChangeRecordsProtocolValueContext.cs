/*
 * Value context that carries a list of change records, each an action string with a JSON payload,
 * together with the refbook version's fields. It contributes no aliases, because GetAlias always
 * returns an empty dictionary.
 */
using System.Text.Json.Nodes;

namespace Sytadex.Nsi.Application.Protocol.Values;

public class JsonChangeRecordsProtocolValueContext : ProtocolValueContextBase
{
    public List<Record> Data { get; set; }

    public IEnumerable<RefbookVersionField> RefbookVersionFields { get; set; }

    public JsonChangeRecordsProtocolValueContext(List<Record> data,
        IEnumerable<RefbookVersionField> refbookVersionFields)
    {
        Data = data;
        RefbookVersionFields = refbookVersionFields;
    }

    public override Dictionary<string, string> GetAlias()
    {
        var result = new Dictionary<string, string>();
        return result;
    }

    public class Record
    {
        public string Action { get; set; }
        public JsonNode Data { get; set; }
    }
}
