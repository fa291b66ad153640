/*
 * Returns the fields of one refbook version as DTOs. It loads the refbook with its type, splits
 * the "major.minor" version string and queries the fields whose version matches the code, major
 * and minor. Each field's display name is then chosen by the refbook's type.
 */
using AutoMapper;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.Mis.Refbook;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Sytadex.Nsi.Application.Service.Refbook;

public class RefbookVersionFieldService
{
    private readonly NsiDbContext _context;

    private readonly IMapper _mapper;

    public RefbookVersionFieldService(NsiDbContext context, IMapper mapper)
    {
        _context = context;
        _mapper = mapper;
    }

    public async Task<BaseList<RefbookVersionField>> ListAsync(string refbookCode, string version, CancellationToken cancellationToken)
    {
        // The refbook's type is loaded only to pick the naming rule applied to every field below.
        var refbook = await _context.Refbooks
            .Include(x => x.RefbookType)
            .FirstOrDefaultAsync(x => x.Code == refbookCode);

        // For "2.5", major is 2 and minor is 5, and any later parts are ignored. A string without
        // a dot or with non-numeric parts throws here.
        var major = int.Parse(version.Split('.')[0]);
        var minor = int.Parse(version.Split('.')[1]);
        var entities = await _context.RefbookVersionFields
            .Where(x => x.RefbookVersion.Refbook.Code == refbookCode
                          && x.RefbookVersion.Major == major
                          && x.RefbookVersion.Minor == minor)
            .AsQueryable()
            .ToListAsync(cancellationToken);

        return new BaseList<RefbookVersionField>()
        {
            Items = entities.Select(x =>
            {
                // Refbooks of type "mis" get names through Transform with the refbook code, and
                // all others get camel case. DataBaseName keeps the raw column name.
                return new RefbookVersionField()
                {
                    Name = refbook.RefbookType.Name == "mis" ? x.Name.Transform(refbookCode) : x.Name.ToCamelCase(),
                    DataBaseName = x.Name,
                    DataType = x.DataType,
                    Description = x.Description,
                    IsRequired = x.IsRequired,
                    ForeignRefbookName = x.ForeignTableName,
                    Note = x.Note,
                };
            })
        };
    }
}
