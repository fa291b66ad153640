/*
 * Loads one vital parameter with its unit and data type and maps it to the DTO. When the DTO has a
 * directory OID, a raw SQL query finds the source document type whose federal code equals that OID
 * and attaches it to the result.
 */
using AutoMapper;
using Sytadex.Nsi.Api.Model;
using Sytadex.Nsi.Api.Model.Domain.Param;
using Sytadex.Nsi.Api.Model.Dto.Prm.VitalParam;
using Sytadex.Nsi.Api.Model.Dto.RefDocType;
using Sytadex.Nsi.Dto;
using Microsoft.EntityFrameworkCore;

namespace Sytadex.Nsi.Api.Service.Param;

public class VitalParamService
{
  private readonly MainNsiDbContext _context;
  private readonly IMapper _mapper;

  public VitalParamService(MainNsiDbContext context, IMapper mapper)
  {
    _context = context;
    _mapper = mapper;
  }

  public async Task<VitalParam> GetByIdAsync(
    int id,
    CancellationToken cancellationToken)
  {
    var paramEntity = await _context.VitalParamEntities
      .Include(x => x.Unit)
      .Include(x => x.NsiDataType)
      .FirstOrDefaultAsync(x => x.Id == id, cancellationToken);

    var vitalParam = _mapper.Map<VitalParam>(paramEntity);

    if (!string.IsNullOrWhiteSpace(vitalParam?.DirectoryOid))
    {
      // The OID goes inside a quoted SQL literal with each single quote doubled, and limit 1 keeps
      // at most one row if several types share the code.
      var sdtSql = @"
                select sdt.src_doc_type_id, sdt.src_doc_type_guid, sdt.""name""
                from nsi.src_doc_type sdt 
                where sdt.nsi_federal_code = '" + vitalParam.DirectoryOid.Replace("'", "''") + @"'
                limit 1";

      var docType = _context.RawSqlQuery(sdtSql, x => new SrcDocTypeShort
      {
        Id = x.GetInt32(0),
        Guid = x.GetGuid(1),
        Name = x.GetString(2)
      }, cancellationToken).FirstOrDefault();

      // When no document type matches, an empty SrcDocTypeShort is set, so SrcDocType is non-null
      // whenever the OID is present.
      vitalParam.SrcDocType = docType ?? new SrcDocTypeShort();
    }

    return vitalParam;
  }
}
