/*
 * Protocol step that runs raw SQL on the application database after replacing every alias key from
 * the context with its value.
 */
using Microsoft.EntityFrameworkCore;

namespace Sytadex.Nsi.Application.Protocol.Act;

public class ScriptProtocolAct : ProtocolActBase
{
    public string Script { get; set; }

    public override async System.Threading.Tasks.Task ExecuteAsync(ProtocolContext protocolContext,
        System.Threading.CancellationToken cancellationToken = default)
    {
        string script = Script;
        // Replacement is plain text in the dictionary's enumeration order, so later aliases see
        // text already changed by earlier ones.
        foreach (var alias in protocolContext.Alias)
        {
            script = script.Replace(alias.Key, alias.Value);
        }

        await protocolContext.DbContext.Database.ExecuteSqlRawAsync(script, cancellationToken);
    }
}
