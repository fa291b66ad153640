/*
 * At startup, sets up endpoints for every reference book whose type name is 'mis'. It opens a
 * service scope and loads the latest version of each such refbook with raw SQL, including its
 * Refbook and Fields. It then asks IMisRefbookApiFactory for an API object per refbook and waits
 * for each one's InitAsync against the application in turn.
 */
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Domain.Entities;
using Microsoft.AspNetCore.Builder;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace Sytadex.Nsi.Application.Extensions;

/// <summary>
/// Инициализатор эндпоинтов
/// </summary>
public static class MisRefbookEndpointInitializerExtensions
{
    /// <summary>
    /// Инициализатор эндпоинтов
    /// </summary>
    /// <param name="application"></param>
    /// <returns></returns>
    public static WebApplication InitMisRefbookEndpoint(this WebApplication application)
    {
        var scoped = application.Services.CreateScope();
        var dbContext = scoped.ServiceProvider.GetService<NsiDbContext>()!;
        var endpointManager = scoped.ServiceProvider.GetService<IMisRefbookApiFactory>()!;

        // The latest version is the one with the largest major*100000+minor. For example, 2.3
        // scores 200003 and beats 1.99 at 100099, and this ordering holds while minor stays below
        // 100000.
        var lastVersions = dbContext.RefbookVersions
            .FromSqlRaw($@"
select rv.*
from nsi_service.refbook_version rv
	join (
	select
		refbook_id,
		max(major::bigint * 100000 + minor) as version
	from nsi_service.refbook_version
	group by refbook_id) last_rv on rv.refbook_id = last_rv.refbook_id
		and rv.major::bigint * 100000 + rv.minor = last_rv.version
	join nsi_service.refbook r on rv.refbook_id = r.refbook_id
	join nsi_service.refbook_type rt on r.refbook_type_id = rt.refbook_type_id
where rt.name = 'mis'"
        )
            .Include(x => x.Refbook)
            .Include(x => x.Fields);


        // The query runs here, and Include has loaded each version's Refbook, so only the refbook
        // objects are passed on.
        var refbooks = lastVersions.ToList().Select(x => x.Refbook).ToList();
        foreach (var refbook in refbooks)
        {
            var misRefbookApi = endpointManager.Create(refbook);
            // Each refbook is initialized in sequence and blocked on, so all endpoints exist
            // before the method returns.
            misRefbookApi.InitAsync(application).Wait();
        }

        return application;
    }
}
