/*
 * Starts the program in-process and checks /health, the public swagger document, and a unit read
 * through /unit/view after an SQL insert. It then runs a one-row query against every DbSet
 * property of MainNsiDbContext. That pass makes each entity mapping meet the migrated schema, so a
 * mapped table or column that the database lacks fails the test.
 */
using System.Net;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Sytadex.Nsi.Api.Model;
using Sytadex.Nsi.Tests.Infrastructure;

namespace Sytadex.Nsi.Tests.Startup;

public class StartupTests
{
    [Fact]
    public async Task Program_starts_migrates_and_serves_health_swagger_and_the_mis_record_api()
    {
        await using var factory = new NsiProgramFactory();
        var client = factory.CreateClient();

        Assert.Equal("Healthy", await client.GetStringAsync("/health"));
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/swagger/public/swagger.json")).StatusCode);

        await factory.ScalarAsync("insert into nsi.unit(code, name, full_name, print_name, measurement) values ('796', 'шт', 'штука', 'шт', 'count')");
        var units = await client.GetStringAsync("/unit/view?pageNumber=1&pageSize=10");
        Assert.Contains("штука", units);

        using var scope = factory.Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<MainNsiDbContext>();
        var dbSets = context.GetType().GetProperties()
            .Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>))
            .ToList();
        // Requiring more than 40 sets keeps the loop from passing over an empty reflection result.
        Assert.True(dbSets.Count > 40);
        foreach (var dbSet in dbSets)
        {
            // The cast to IQueryable<object> relies on covariance over reference entity types.
            // Take(1) keeps each query small while still selecting every mapped column.
            var query = (IQueryable<object>)dbSet.GetValue(context)!;
            await query.Take(1).ToListAsync();
        }
    }
}
