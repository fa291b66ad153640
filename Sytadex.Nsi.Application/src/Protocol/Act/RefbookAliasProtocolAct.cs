/*
 * Protocol step that adds an alias to the shared context, mapping a placeholder to a
 * schema-qualified refbook table name that later steps substitute into their SQL.
 */
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Domain.Entities;
using Microsoft.EntityFrameworkCore;

namespace Sytadex.Nsi.Application.Protocol.Act;

public class RefbookAliasProtocolAct : ProtocolActBase
{
    public string Alias { get; set; }
    public string RefbookCode { get; set; }
    public string RefbookVersion { get; set; }

    public override async System.Threading.Tasks.Task ExecuteAsync(ProtocolContext context,
        System.Threading.CancellationToken cancellationToken = default)
    {
        // The special literal selects the newest stored version instead of a fixed one.
        if (RefbookVersion == "Последняя")
        {
            // Versions are ranked by Major*100000+Minor, computed as long so large majors don't
            // overflow int; 2.15 scores 200015 and beats 1.99999 at 199999.
            RefbookVersionEntity refbookVersion = await context.DbContext.RefbookVersions
                .Include(x => x.Refbook).ThenInclude(x => x.RefbookType)
                .Where(x => x.Refbook.Code == RefbookCode)
                .OrderByDescending(x => ((((long)x.Major) * 100000) + x.Minor))
                .FirstOrDefaultAsync(cancellationToken);
            // When no version is found or the refbook type is not listed, no alias is added.
            switch (refbookVersion?.Refbook.RefbookType.Name)
            {
                case "mis":
                    // This type maps to an unversioned table name, e.g. nsi.CODE.
                    context.Alias.Add(Alias, $"nsi.{RefbookCode}");
                    break;
                case "nsi.rosminzdrav.ru":
                case "nsi.ffoms.ru":
                case "esklp.egisz.rosminzdrav.ru":
                case "syreRex":
                case "sytadex":
                case "esnsi":
                case "rosstat":
                    // The table name carries the found version, e.g. version 3.7 gives
                    // nsi."CODE__3.7".
                    context.Alias.Add(Alias, $"nsi.\"{RefbookCode}__{refbookVersion.Major}.{refbookVersion.Minor}\"");
                    break;
            }
        }
        else
        {

            // The given version string is used verbatim as the table suffix.
            context.Alias.Add(Alias, $"nsi.\"{RefbookCode}__{RefbookVersion}\"");
        }

    }
}
