/*
 * Lists distinct firm names with their countries as a page built from raw SQL, gathering them from
 * the producer, packer and owner columns of nsi.nomenclature. Optional filters are appended as
 * text, and the total is counted over the filtered query; only after that are ordering and paging
 * added.
 */
using AutoMapper;
using Sytadex.Nsi.Api.Model;
using Sytadex.Nsi.Api.Model.Dto.Firm;
using Sytadex.Nsi.Api.Model.Request;
using Sytadex.Nsi.Dto;

namespace Sytadex.Nsi.Api.Service;

public class FirmService
{
    private readonly MainNsiDbContext context;
    private readonly IMapper mapper;

    public FirmService(MainNsiDbContext context, IMapper mapper)
    {
        this.context = context;
        this.mapper = mapper;
    }

    public async Task<PageList<Firm>> GetFirms(FirmRequest request, CancellationToken cancellationToken)
    {
        var conditions = "";
        if (!string.IsNullOrWhiteSpace(request.CountryName))
        {
            // Each single quote in the value is doubled, which is how SQL writes a quote inside a
            // literal; ilike matches the text anywhere in the column and ignores case.
            conditions += @$"
and firms.country_name ilike '%{request.CountryName.Replace("'", "''")}%'";
        }
        if (!string.IsNullOrWhiteSpace(request.Term))
        {
            conditions += @$"
and firms.name ilike '%{request.Term.Replace("'", "''")}%'";
        }

        var sql = $@"
select distinct name, country_name
from (
	select distinct trim(n.producer_name) as name, trim(n.producer_country_name) as country_name
	from nsi.nomenclature n
	union 
	select distinct trim(n.packer_name) as name, trim(n.packer_country_name) as country_name
	from nsi.nomenclature n 
	union 
	select distinct trim(n.owner_name) as name, trim(n.owner_country_name) as country_name
	from nsi.nomenclature n 
) firms
where name != '' and country_name != ''";
        sql += conditions;

        // The count wraps the filtered query before order and limit are added, and it casts to int
        // to match the reader's (int) cast.
        var count = context.RawSqlQuery($@"
select count(*)::int from ({sql}) tmp_count
", (x) => new { Count = (int)x[0] }, cancellationToken
        ).FirstOrDefault().Count;

        // Only "name" triggers ordering; without it, the order of rows within a page is not set.
        if (request.Sort?.Any() ?? false)
        {
            if (request.Sort.Contains("name"))
            {
                sql +=
@"
order by name";
            }
        }

        sql +=
@$"
limit {request.PageSize} offset {request.PageSize * (request.PageNumber - 1)}";

        var list = context.RawSqlQuery(sql, x => new Firm { Name = (string)x[0], CountryName = (string)x[1] }, cancellationToken);

        var result = new PageList<Firm>
        {
            Items = list,
            Page = new PageListDetail { TotalCount = count, PageNumber = request.PageNumber, PageSize = request.PageSize }
        };

        return result;
    }
}
