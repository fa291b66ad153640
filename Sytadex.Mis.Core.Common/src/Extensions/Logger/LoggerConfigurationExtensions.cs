/*
 * Applies a shared Serilog setup: console output with a fixed template, per-namespace minimum
 * levels, a filter that drops noisy request events, and enrichment with log context, machine name
 * and thread id; outside production it also sets the EF Core command logger level.
 */
using Serilog;
using Serilog.Events;

namespace Sytadex.Mis.Core.Common.Extensions.Logger;

/// <summary>
/// Расширения конфигурации логгера
/// </summary>
public static class LoggerConfigurationExtensions
{
    private const string DbMigratorLoggerName = "Sytadex.Mis.Core.EvolveDbMigrator.DbMigrator";

    /// <summary>
    /// Дефолтная настройка логирования и обогащения контекста запросов
    /// </summary>
    /// <param name="loggerConfiguration">конфигурация логгера</param>
    /// <param name="isProduction">признак, что используем продовое окружение</param>
    public static LoggerConfiguration AddDefaultLoggerConfiguration(this LoggerConfiguration loggerConfiguration, bool isProduction)
    {
        const string customOutputTemplate = "{Timestamp:yyyy-MM-dd HH:mm:ss.fff} [{Level:u3}] {Message:lj} {NewLine}{Exception}";

        var defaultLoggerConfiguration = loggerConfiguration
            .WriteTo.Console(outputTemplate: customOutputTemplate)
            .MinimumLevel.Information()
            .MinimumLevel.Override(DbMigratorLoggerName, LogEventLevel.Information)
            .MinimumLevel.Override("Microsoft", LogEventLevel.Warning)
            .MinimumLevel.Override("Microsoft.Hosting.Lifetime", LogEventLevel.Information)
            .MinimumLevel.Override("System", LogEventLevel.Information)
            .MinimumLevel.Override("System.Net.Http.HttpClient", LogEventLevel.Information)
            .Filter.ByExcluding(logEvent =>
            {
                // String property values render with surrounding quotes, so they are trimmed
                // before comparison; an event with no RequestPath is never excluded.
                var requestPath = logEvent.Properties.GetValueOrDefault("RequestPath")?.ToString().Trim('"');
                var statusCode = logEvent.Properties.GetValueOrDefault("StatusCode")?.ToString();

                if (requestPath is null)
                    return false;

                // Health and metrics events are dropped only with status 200, so failing checks
                // still log, while ping and swagger events are dropped whatever the status. For
                // example, "/health" with 503 is kept, and "/health/live" with 200 is kept because
                // health needs an exact match.
                return
                    requestPath == "/health" && statusCode == "200" ||
                    requestPath.StartsWith("/metrics") && statusCode == "200" ||
                    requestPath.StartsWith("/ping") ||
                    requestPath.StartsWith("/swagger");
            })
            .Enrich.FromLogContext()
            .Enrich.WithMachineName()
            .Enrich.WithThreadId();

        if (!isProduction)
        {
            // The Serilog fluent calls return the same configuration object, so this override
            // still applies even though loggerConfiguration is what gets returned.
            defaultLoggerConfiguration.MinimumLevel
                .Override("Microsoft.EntityFrameworkCore.Database.Command", LogEventLevel.Information);
        }

        return loggerConfiguration;
    }
}
