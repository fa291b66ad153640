/*
 * Adds a Rosstat reference book to the local catalogue by name. It looks up the requested code in
 * the list returned by NsiRosstatService and stores a RefbookEntity whose code carries the
 * "rosstat_" prefix. The entity is linked to the reference book type named "rosstat", and its
 * versions are loaded separately.
 */
using AutoMapper;
using Sytadex.Nsi.Application.Service.NsiRosstat;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto.NsiRosstat;
using Sytadex.Nsi.Dto.Rosstat;
using Microsoft.EntityFrameworkCore;

namespace Sytadex.Nsi.Application.Service.Rosstat;

public class RosstatRefbookService(
    NsiRosstatService nsiRosstatService,
    IMapper mapper,
    NsiDbContext context) : ListService(mapper)
{
    private readonly NsiRosstatService _nsiRosstatService = nsiRosstatService;
    private readonly NsiDbContext _context = context;

    #region Download

    public async Task DownloadRefbookAsync(
        RosstatRefbookDownloadRequest rosstatRefbookDownloadRequest)
    {
        var refbookResponse = await _nsiRosstatService.RefbooksAsync(new NsiRosstatRefbookRequest(), CancellationToken.None);
        // If no item has the requested code this is null, and the null-forgiving dereference in
        // the initializer below throws NullReferenceException.
        var rosstatRefbookResponse = refbookResponse.Items.FirstOrDefault(x => x.Code == rosstatRefbookDownloadRequest.Code);

        // The "rosstat_" prefix in Code is what RosstatRefbookVersionService strips to build the
        // opendata URL, and its queries filter on the same "rosstat" type name.
        var refbookEntity = new RefbookEntity
        {
            Code = $"rosstat_{rosstatRefbookResponse!.Code}",
            Name = rosstatRefbookResponse.Name,
            RefbookType = await _context.RefbookTypes.FirstOrDefaultAsync(x => x.Name == "rosstat")
        };
        await _context.Refbooks.AddAsync(refbookEntity);
        await _context.SaveChangesAsync();
    }

    #endregion
}
