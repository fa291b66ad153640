// Stand-in for the NuGet package Keycloak.AuthServices.Authentication, which the package feed does not serve.
// Only AddKeycloakWebApiAuthentication, as the application calls it; the work is done by Microsoft's JWT bearer handler.
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Keycloak.AuthServices.Authentication;

/// <summary>
/// Подключение проверки JWT-токенов Keycloak.
/// </summary>
public static class KeycloakWebApiAuthenticationExtensions
{
    /// <summary>
    /// Добавляет схему "Bearer" по настройкам области Keycloak (ключи realm, auth-server-url, resource, ssl-required).
    /// </summary>
    /// <param name="services">Коллекция сервисов</param>
    /// <param name="configuration">Раздел настроек области Keycloak</param>
    /// <returns>AuthenticationBuilder</returns>
    public static AuthenticationBuilder AddKeycloakWebApiAuthentication(this IServiceCollection services, IConfiguration configuration)
    {
        return services
            .AddAuthentication(JwtBearerDefaults.AuthenticationScheme)
            .AddJwtBearer(options =>
            {
                options.Authority = $"{configuration["auth-server-url"]?.TrimEnd('/')}/realms/{configuration["realm"]}";
                options.Audience = configuration["resource"];
                options.RequireHttpsMetadata = !string.Equals(configuration["ssl-required"], "none", StringComparison.OrdinalIgnoreCase);
            });
    }
}
