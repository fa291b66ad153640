/*
 * Applies pending SQL migrations to PostgreSQL through Evolve and returns the same application so
 * the call can be chained. Scripts are read from db/migration next to the running assembly, and
 * applied versions are recorded in nsi_service.changelog.
 */
using EvolveDb;
using Npgsql;
using Serilog;

namespace Sytadex.Nsi.Api.Extensions;

public static class EvolveExtensions
{
    /// <summary>
    /// Выполняет миграции базы данных с использованием Evolve
    /// </summary>
    /// <param name="application">Приложение ASP.NET Core</param>
    /// <param name="connectionString">Строка подключения к базе данных</param>
    /// <returns>Приложение ASP.NET Core</returns>
    public static WebApplication ApplyDbMigrations(this WebApplication application, string connectionString)
    {
        try
        {
            using var connection = new NpgsqlConnection(connectionString);
            // V marks versioned scripts and R marks repeatable ones. Erase stays disabled, and
            // OutOfOrder lets a script with a lower version run after higher versions have already
            // been applied.
            var evolve = new Evolve(connection, Log.Information)
            {
                Locations = new[] { Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "db", "migration") },
                SqlMigrationPrefix = "V",
                SqlRepeatableMigrationPrefix = "R",
                IsEraseDisabled = true,
                MetadataTableName = "changelog",
                MetadataTableSchema = "nsi_service",
                OutOfOrder = true
            };
            
            evolve.Migrate();
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database migration failed.");
            // Rethrowing after the fatal log passes the failure on to the caller instead of
            // continuing with an unmigrated schema.
            throw;
        }
        
        return application;
    }
}
