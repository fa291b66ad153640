/*
 * Builds and runs the web host for this API. It sets up Serilog and the application layer over
 * MainNsiDbContext, then registers the refbook API factories, AutoMapper and the scoped domain
 * services. It also configures two Swagger documents, "public" and "service", whose contents are
 * filtered by ApiExplorerSettings group names. A "SwaggerBasic" scheme with static credentials is
 * added, and only the service document's JSON route requires it. After the build, migrations run
 * first, then the middleware chain. Controllers keep their own authorization only when a Keycloak
 * realm is configured.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Claims;

using AutoMapper;

using Sytadex.Mis.Core.Common.Extensions.Logger;
using Sytadex.Nsi.Api;
using Sytadex.Nsi.Api.Api;
using Sytadex.Nsi.Api.Extensions;
using Sytadex.Nsi.Api.Model;
using Sytadex.Nsi.Api.Service;
using Sytadex.Nsi.Api.Service.Param;
using Sytadex.Nsi.Api.Service.RefDocType;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Service.Mis;

using Microsoft.AspNetCore.Mvc;

using Serilog;

using Swashbuckle.AspNetCore.SwaggerGen;

using MainNsiDbContext = Sytadex.Nsi.Api.Model.MainNsiDbContext;

namespace Sytadex.Nsi.Api
{
    public class Program
    {
        private static void Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);

            builder.Services.AddSerilog(loggerConfiguration =>
            {
                loggerConfiguration.AddDefaultLoggerConfiguration(true);
            });

            // The "SytadexNsi" string matches the prefix of the configuration keys read further
            // down, such as the migration connection string and the Keycloak realm.
            builder.Services.
                SytadexNsiApplicationInit<MainNsiDbContext>(builder.Configuration, "SytadexNsi");

            builder.Services.AddSingleton<IMisRefbookApiTypeFactory, MainMisRefbookApiTypeFactory>();
            // The delegate builds its own MainMisRefbookApiTypeFactory rather than resolving the
            // singleton registered above, so each scope gets a fresh pair of factories.
            builder.Services.AddScoped<IMisRefbookApiFactory>(
                c =>
                {
                    var misRefbookApiTypeFactory = new MainMisRefbookApiTypeFactory();
                    return new MainMisRefbookApiFactory(misRefbookApiTypeFactory);
                });


            builder.Services.AddAutoMapper(typeof(MainNsiProfile));
            builder.Services.AddScoped<AthService>();
            builder.Services.AddScoped<TrnService>();
            builder.Services.AddScoped<MnnService>();
            builder.Services.AddScoped<NomenclatureService>();
            builder.Services.AddScoped<CounterpartyService>();
            builder.Services.AddScoped<NtfrService>();
            builder.Services.AddScoped<KlpService>();
            builder.Services.AddScoped<LfService>();
            builder.Services.AddScoped<FirmService>();
            builder.Services.AddScoped<BidService>();
            builder.Services.AddScoped<BidStateService>();
            builder.Services.AddScoped<NomenclatureBidService>();
            builder.Services.AddScoped<CounterpartyBidService>();
            builder.Services.AddScoped<UnitService>();
            builder.Services.AddScoped<OkatoService>();
            builder.Services.AddScoped<RznGnvlpService>();
            builder.Services.AddScoped<RznVendorService>();

            builder.Services.AddScoped<ParamService>();
            builder.Services.AddScoped<ParamGroupService>();
            builder.Services.AddScoped<ParamOptionService>();
            builder.Services.AddScoped<ParamGroupContentService>();
            builder.Services.AddScoped<VitalParamService>();

            builder.Services.AddScoped<SrcDocTypeService>();
            builder.Services.AddScoped<Frnsi_1_2_643_5_1_13_13_11_1002_Service>();
            builder.Services.AddScoped<Frnsi_1_2_643_5_1_13_13_99_2_540_Service>();
            builder.Services.AddScoped<Frnsi_1_2_643_5_1_13_13_99_2_602_Service>();
            builder.Services.AddScoped<Frnsi_1_2_643_5_1_13_13_99_2_603_Service>();
            builder.Services.AddScoped<Frnsi_1_2_643_5_1_13_13_99_2_604_Service>();

            builder.Services.AddEndpointsApiExplorer();
            builder.Services.AddSwaggerGen(c =>
            {
                c.UseOneOfForPolymorphism();

                // Only XML documentation files directly in the output folder are loaded, not
                // subfolders; if none exist, Swagger just has no descriptions.
                var xmlFiles = Directory
                    .GetFiles(AppContext.BaseDirectory, "*.xml", SearchOption.TopDirectoryOnly)
                    .ToList();
                xmlFiles.ForEach(xmlFile => c.IncludeXmlComments(xmlFile));

                c.EnableAnnotations();
                c.DescribeAllParametersInCamelCase();

                // These document names must match the ApiExplorerSettings group names, the Swagger
                // UI endpoints and the swagger.json routes mapped below.
                c.SwaggerDoc("public", new Microsoft.OpenApi.Models.OpenApiInfo { Title = "Публичное АПИ", Version = "public" });
                c.SwaggerDoc("service", new Microsoft.OpenApi.Models.OpenApiInfo { Title = "Служебное АПИ", Version = "service" });
                // The server URL comes from Swagger:BasePath and falls back to an empty string
                // when that key is unset.
                c.AddServer(new()
                {
                    Url = builder.Configuration["Swagger:BasePath"] ?? string.Empty,
                    Description = "Основной API сервер",
                }); ;

                // An action belongs to a document when its controller's attributes, including
                // inherited ones, or the method's own attributes carry a comma-separated GroupName
                // that contains the document name. For example, "public,service" on a controller
                // puts every action in both documents. Parts are not trimmed, so "public, service"
                // matches "public" but not "service". Actions with no matching group appear in no
                // document.
                c.DocInclusionPredicate((docName, apiDesc) =>
                {
                // Descriptions that have no controller method behind them are excluded from every
                // document.
                if (!apiDesc.TryGetMethodInfo(out System.Reflection.MethodInfo _methodInfo))
                {
                    return false;
                }

                var _classAttributes = _methodInfo.DeclaringType.GetCustomAttributes(true);

                var _classApiExplorerSetting = _classAttributes.OfType<ApiExplorerSettingsAttribute>()
                    .Select(attr => attr.GroupName);

                if (_classApiExplorerSetting.Any(groupNames => groupNames.Split(",").Contains(docName)))
                {
                    return true;
                }

                _classApiExplorerSetting = _methodInfo.GetCustomAttributes()
                    .Where(x => x is ApiExplorerSettingsAttribute)
                    .Select(x => (x as ApiExplorerSettingsAttribute).GroupName);

                if (_classApiExplorerSetting.Any(groupNames => groupNames.Split(",").Contains(docName)))
                {
                    return true;
                }

                return false;
                });
            });

            builder.Services.AddHealthChecks();


            // The basic scheme checks a single login and password read from Swagger:Login and
            // Swagger:Password. The realm "Swagger" is sent back in the challenge header.
            builder.Services.AddAuthentication("Bearer")
            .AddScheme<StaticCredentialsBasicAuthenticationHandlerOptions, StaticCredentialsBasicAuthenticationHandler>("SwaggerBasic", options =>
            {
                options.UserName = builder.Configuration.GetValue<string>("Swagger:Login");
                options.Password = builder.Configuration.GetValue<string>("Swagger:Password");
                options.Realm = "Swagger";
            });

            var application = builder.Build();

            // Migrations use their own connection string and run before the application init and
            // before any request middleware is added.
            application
                .ApplyDbMigrations(builder.Configuration.GetValue<string>("SytadexNsi:MigrationConnectionString"))
                .SytadexNsiApplicationInit()
                .UseSerilogRequestLogging()
                .UseAuthentication()
                .UseRouting()
                .UseAuthorization()
                .UseSwagger()
                .UseSwaggerUI(c =>
                {
                    // The relative paths resolve under the UI's route prefix, so these point at
                    // /swagger/public/swagger.json and /swagger/service/swagger.json.
                    c.SwaggerEndpoint($"public/swagger.json", "public");
                    c.SwaggerEndpoint($"service/swagger.json", "service");
                })
                .UseHttpsRedirection()
                .UseEndpoints(endpoints =>
                {
                    RequestDelegate pipeline = endpoints
                        .CreateApplicationBuilder()
                        .Build();

                    // Only the service document's route requires the SwaggerBasic scheme; the
                    // public document's route has no requirement added here.
                    var authorizeAttribute = new Microsoft.AspNetCore.Authorization.AuthorizeAttribute { AuthenticationSchemes = "SwaggerBasic" };

                    endpoints.Map("/swagger/public/swagger.json", pipeline);
                    endpoints
                        .Map("/swagger/service/swagger.json", pipeline)
                        .RequireAuthorization(authorizeAttribute);
                });

            application
                .MapSwagger("/swagger/{documentName}/swagger.{extension:regex(^(json|ya?ml)$)}")
                .RequireAuthorization();

            // With a Keycloak realm configured, controllers keep whatever authorization attributes
            // they declare. Otherwise AllowAnonymous lets every controller endpoint skip
            // authorization.
            if (
                !string.IsNullOrWhiteSpace(builder.Configuration.GetValue<string>("SytadexNsi:Keycloak:realm"))
            )
            {
                application.MapControllers();
            }
            else 
            {
                application.MapControllers()
                    .AllowAnonymous();
            }

            // Liveness endpoint backed by the health checks registered earlier; no custom checks
            // are added in this file.
            application.MapHealthChecks("/health");


            application.Run();
        }
    }
}
