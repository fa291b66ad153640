/*
 * Turns configuration into an NsiApplicationInitOptions object and registers the НСИ application
 * in the DI container. SytadexNsiApplicationInit reads a configuration section into the options
 * and hands them to NsiApplicationInit. NsiApplicationInit registers the database context,
 * authentication, Kafka, the per-source refbook services, named HTTP clients, the task queue,
 * Quartz jobs, hosted services, controllers and SignalR. It ends by setting up the process-wide
 * Audit.NET configuration, which records manual inserts into refbooks of type 'mis'. Several
 * registrations are conditional: an absent URL, Kafka section or cron string leaves out only the
 * matching client, consumer or job.
 */
using Audit.Core;
using Audit.EntityFramework;
using Sytadex.Mis.Core.Common.Filters;
using Sytadex.Nsi.Application.Initializer;
using Sytadex.Nsi.Application.Service;
using Sytadex.Nsi.Application.Service.AuditLog;
using Sytadex.Nsi.Application.Service.Sytadex;
using Sytadex.Nsi.Application.Service.Esklp;
using Sytadex.Nsi.Application.Service.Esnsi;
using Sytadex.Nsi.Application.Service.Ffoms;
using Sytadex.Nsi.Application.Service.Frnsi;
using Sytadex.Nsi.Application.Service.Kafka;
using Sytadex.Nsi.Application.Service.Maintenance;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Application.Service.NsiSytadex;
using Sytadex.Nsi.Application.Service.NsiEsklp;
using Sytadex.Nsi.Application.Service.NsiEsnsi;
using Sytadex.Nsi.Application.Service.NsiFfoms;
using Sytadex.Nsi.Application.Service.NsiRosminzdrav;
using Sytadex.Nsi.Application.Service.NsiRosstat;
using Sytadex.Nsi.Application.Service.NsiSyreRex;
using Sytadex.Nsi.Application.Service.Protocol;
using Sytadex.Nsi.Application.Service.QueueTask;
using Sytadex.Nsi.Application.Service.Refbook;
using Sytadex.Nsi.Application.Service.Rosstat;
using Sytadex.Nsi.Application.Service.SyreRex;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Domain.Entities;
using Keycloak.AuthServices.Authentication;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Npgsql;
using Quartz;
using YamlDotNet.Core;

namespace Sytadex.Nsi.Application.Extensions
{
    /// <summary>
    /// Класс-расширение для IServiceCollection
    /// </summary>
    public static class SytadexNsiApplicationServiceCollectionExtensions
    {
        /// <summary>
        /// Инициализация приложения НСИ
        /// </summary>
        /// <param name="services">IServiceCollection</param>
        /// <param name="configuration">Конфигурация</param>
        /// <param name="configSectionName">Имя ключа конфигурации</param>
        /// <returns>IServiceCollection</returns>
        public static IServiceCollection SytadexNsiApplicationInit<TContext>(
            this IServiceCollection services,
            ConfigurationManager configuration,
            string configSectionName = "SytadexNsi")
            where TContext : NsiDbContext
        {
            // With a null or blank section name, keys are read from the root of the configuration.
            // With the default "SytadexNsi", a key such as "ConnectionString" is read as
            // "SytadexNsi:ConnectionString".
            IConfiguration config = configuration;
            if (!string.IsNullOrWhiteSpace(configSectionName))
            {
                config = configuration.GetSection(configSectionName);
            }

            // Missing string keys give null here rather than an error. A missing DataSources
            // section gives an empty list, because GetChildren of an absent section yields no
            // children.
            NsiApplicationInitOptions nsiOptions = new NsiApplicationInitOptions
            {
                NsiConnectionString = config.GetValue<string>("ConnectionString"),
                NsiSytadex = new NsiApplicationInitNsiSytadexOptions
                {
                    DataSources = config.GetSection("NsiSytadex:DataSources").GetChildren()
                        .Select(nsiSytadexDataSourceConfig =>
                        {
                            // Each child of NsiSytadex:DataSources becomes one data source,
                            // keeping the order in which the configuration returns them. Name,
                            // Suffix and NsiApiUrl are copied as raw strings with no validation.
                            NsiApplicationInitNsiSytadexDataSourceOptions nsiApplicationInitNsiSytadexDataSourceOptions = new NsiApplicationInitNsiSytadexDataSourceOptions
                            {
                                Name = nsiSytadexDataSourceConfig["Name"],
                                Suffix = nsiSytadexDataSourceConfig["Suffix"],
                                NsiApiUrl = nsiSytadexDataSourceConfig["NsiApiUrl"],
                            };

                            // Kafka stays null unless the data source has its own Kafka
                            // subsection. NsiApplicationInit starts a consumer only for data
                            // sources whose Kafka is not null.
                            var nsiApplicationInitNsiSytadexDataSourceKafkaConfig = nsiSytadexDataSourceConfig.GetSection("Kafka");
                            if (nsiApplicationInitNsiSytadexDataSourceKafkaConfig.Exists())
                            {
                                nsiApplicationInitNsiSytadexDataSourceOptions.Kafka = new NsiApplicationInitNsiSytadexDataSourceKafkaOptions
                                {
                                    GroupId = nsiApplicationInitNsiSytadexDataSourceKafkaConfig["GroupId"],
                                    BootstrapServers = nsiApplicationInitNsiSytadexDataSourceKafkaConfig["BootstrapServers"],
                                    SaslUsername = nsiApplicationInitNsiSytadexDataSourceKafkaConfig["SaslUsername"],
                                    SaslPassword = nsiApplicationInitNsiSytadexDataSourceKafkaConfig["SaslPassword"],
                                };
                            }

                            return nsiApplicationInitNsiSytadexDataSourceOptions;
                        }).ToList(),
                },
                NsiRosminzdrav = new NsiApplicationInitNsiRosminzdravOptions
                {
                    Url = config.GetValue<string>("NsiRosminzdrav:Url"),
                    Token = config.GetValue<string>("NsiRosminzdrav:Token"),
                },
                NsiFfoms = new NsiApplicationInitNsiFfomsOptions
                {
                    Url = config.GetValue<string>("NsiFfoms:Url"),
                    PortalUrl = config.GetValue<string>("NsiFfoms:PortalUrl"),
                },
                NsiEsnsi = new NsiApplicationInitNsiEsnsiOptions
                {
                    Url = config.GetValue<string>("NsiEsnsi:Url"),
                },
                NsiRosstat = new NsiApplicationInitNsiRosstatOptions
                {
                    Url = config.GetValue<string>("NsiRosstat:Url"),
                },
                NsiEsklp = new NsiApplicationInitNsiEsklpOptions
                {
                    Url = config.GetValue<string>("NsiEsklp:Url"),
                },
                NsiSyreRex = new NsiApplicationInitNsiSyreRexOptions
                {
                    DataSources = config.GetSection("NsiSyreRex:DataSources").GetChildren()
                        .Select(nsiSyreRexDataSourceConfig => new NsiApplicationInitNsiSyreRexDataSourceOptions
                        {
                            Name = nsiSyreRexDataSourceConfig["Name"],
                            Suffix = nsiSyreRexDataSourceConfig["Suffix"],
                            ConnectionString = nsiSyreRexDataSourceConfig["ConnectionString"],
                        }).ToList(),
                },
            };
            // InitProtocolPaths is null, not an empty list, when the section is absent, because of
            // the ?. on the bound array.
            nsiOptions.InitProtocolPaths = config.GetSection("InitProtocolPaths").Get<string[]>()?.ToList();
            // The raw section is kept instead of copied values. NsiApplicationInit later reads
            // "realm" from it and hands the whole section to the Keycloak registration.
            nsiOptions.KeycloakConfigurationSection = config.GetSection("Keycloak");

            // Without a top-level Kafka section, options.Kafka keeps the value set by the options
            // class. Numeric keys missing inside an existing section become 0 through GetValue.
            if (config.GetSection("Kafka").Exists())
            {
                nsiOptions.Kafka = new()
                {
                    ApplicationId = config.GetValue<string>("Kafka:ApplicationId"),
                    BootstrapServers = config.GetValue<string>("Kafka:BootstrapServers"),
                    SaslUsername = config.GetValue<string>("Kafka:SaslUsername"),
                    SaslPassword = config.GetValue<string>("Kafka:SaslPassword"),
                    LingerMs = config.GetValue<double>("Kafka:LingerMs"),
                    BatchSize = config.GetValue<int>("Kafka:BatchSize"),
                    QueueBufferingMaxKbytes = config.GetValue<int>("Kafka:QueueBufferingMaxKbytes"),
                    QueueBufferingMaxMessages = config.GetValue<int>("Kafka:QueueBufferingMaxMessages"),
                    Suffix = config.GetValue<string>("Kafka:Suffix"),
                };
            }

            config.GetValue<int>("QueueExecutorCount");

            // A missing or empty QueueExecutorCount yields 0, the default for int.
            nsiOptions.QueueExecutorCount = config.GetValue<int>("QueueExecutorCount");
            // The cron strings are assigned only when non-blank. Otherwise the options keep
            // whatever the options class sets, and NsiApplicationInit schedules the job only if
            // that value is non-empty.
            if (!string.IsNullOrWhiteSpace(config.GetValue<string>("RefbookImportCron")))
            {
                nsiOptions.RefbookImportCron = config.GetValue<string>("RefbookImportCron");
            }

            if (!string.IsNullOrWhiteSpace(config.GetValue<string>("RefbookExportCron")))
            {
                nsiOptions.RefbookExportCron = config.GetValue<string>("RefbookExportCron");
            }

            // PackageDirectory may be null when the key is absent.
            nsiOptions.PackageDirectory = config.GetValue<string>("PackageDirectory");

            // A missing key gives false, which makes InitMisRefbookManualRecordAudit choose the
            // null audit provider.
            nsiOptions.AuditRefbookManualRecords = config.GetValue<bool>("AuditRefbookManualRecords");

            // Everything registered from here on comes from the options object alone. A caller
            // that builds NsiApplicationInitOptions in code can call NsiApplicationInit directly
            // and skip the configuration reading.
            return NsiApplicationInit<TContext>(services, nsiOptions);
        }

        /// <summary>
        /// Инициализация приложения НСИ
        /// </summary>
        /// <param name="services">IServiceCollection</param>
        /// <param name="options">Параметры инициализации</param>
        /// <returns>IServiceCollection</returns>
        public static IServiceCollection NsiApplicationInit<TContext>(
            this IServiceCollection services,
            NsiApplicationInitOptions options)
            where TContext : NsiDbContext
        {
            // Хак с поддержкой кодировки win1251. Без него невозможно использовать парсинг и транслитерацию.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

            // Хак для поддержки DateTime.SpecifyKind(datetime, DateTimeKind.Local) в npgsql/pgsql
            AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);

            // Регистрируем сам объект параметров
            services.AddSingleton(_ => options);

            // Profiles are picked up from the assembly that contains NsiProfile.
            services.AddAutoMapper(typeof(NsiProfile));

            // The context is scoped, so each request or explicitly created scope gets its own
            // instance connected through Npgsql with the configured connection string.
            services.AddDbContext<TContext>(o => { o.UseNpgsql(options.NsiConnectionString); }, contextLifetime: ServiceLifetime.Scoped);

            // When TContext is a subclass, services that ask for the base NsiDbContext must get
            // the same scoped instance. This factory gives them that instance, so both types share
            // one change tracker per scope. When TContext is NsiDbContext itself, AddDbContext has
            // already registered it.
            if (typeof(TContext) != typeof(NsiDbContext))
            {
                services.AddScoped<NsiDbContext>(sp =>
                {
                    return sp.GetRequiredService<TContext>();
                });
            }

            // Authentication and authorization are added only when the Keycloak section has a
            // non-blank "realm" value. This method reads options.KeycloakConfigurationSection
            // directly, so the section must be set on the options.
            if (!string.IsNullOrWhiteSpace(options.KeycloakConfigurationSection.GetValue<string>("realm")))
            {
                services.AddKeycloakWebApiAuthentication(options.KeycloakConfigurationSection);
                services.AddAuthorization();
            }

            // Consumers always receive an IKafkaEventFactoryService, IKafkaProducer and
            // IKafkaEventService. Only the implementation changes with options.Kafka: the Empty
            // variants are registered when it is null.
            if (options.Kafka != null)
            {
                // Центральный сервис фабрики событий кафки
                services.AddScoped<IKafkaEventFactoryService, KafkaEventFactoryService>();

                // Центральный сервис отправки событий в кафку
                services.AddScoped<IKafkaProducer, KafkaProducer>();

                // Registered in the same branch as the producer and factory, so the three Kafka
                // services are always all real or all Empty.
                services.AddScoped<IKafkaEventService, KafkaEventService>();
            }
            else
            {
                // Центральный сервис фабрики событий кафки
                services.AddScoped<IKafkaEventFactoryService, EmptyKafkaEventFactoryService>();

                // Центральный сервис отправки событий в кафку
                services.AddScoped<IKafkaProducer, EmptyKafkaProducer>();

                // Empty counterpart of the event service, used when no top-level Kafka options are
                // set.
                services.AddScoped<IKafkaEventService, EmptyKafkaEventService>();
            }

            // Registered as a concrete class with no interface, so consumers depend on
            // AuditLogService directly.
            services.AddScoped<AuditLogService>();

            // The null-conditional comparison is false when NsiSytadex or DataSources is null, so
            // nothing is registered in that case. The shared result handler exists only when there
            // is at least one data source.
            if (options.NsiSytadex?.DataSources?.Count > 0)
            {
                services.AddSingleton<KafkaConsumeResultHandler>();
                // Each iteration of foreach has its own loop variable, so each factory lambda
                // captures its own data source. With two data sources that both have Kafka, two
                // separate KafkaConsumer hosted services are created, each with its own Kafka
                // options.
                foreach (NsiApplicationInitNsiSytadexDataSourceOptions nsiSytadexDataSource in options.NsiSytadex.DataSources)
                {
                    if (nsiSytadexDataSource.Kafka != null)
                    {
                        // Registered as IHostedService directly, not through AddHostedService.
                        // This allows several instances of the same KafkaConsumer type, one per
                        // data source.
                        services.AddSingleton<IHostedService>(c =>
                        {
                            // The factory runs on the root provider, where scoped services cannot
                            // be resolved directly. The consumer's NsiDbContext comes from this
                            // new scope, and that context lives as long as the consumer.
                            var scope = c.CreateScope();

                            return new KafkaConsumer(
                                nsiSytadexDataSource.Kafka,
                                c.GetService<KafkaConsumeResultHandler>(),
                                c.GetService<ILogger<KafkaConsumer>>(),
                                scope.ServiceProvider.GetService<NsiDbContext>());
                        });
                    }
                }
            }

            // Регистрация сервисов
            services.AddScoped<RefbookService>();
            // The refbook core services are scoped, so they share the scoped NsiDbContext of the
            // current request or scope.
            services.AddScoped<RefbookVersionService>();
            services.AddScoped<RefbookSettingService>();
            services.AddScoped<RefbookVersionFieldService>();
            services.AddScoped<RefbookVersionDataService>();
            services.AddScoped<RefbookEsklpVersionService>();
            // Fully qualified through the Service sub-namespace because no using directive imports
            // Setting.
            services.AddScoped<Service.Setting.SettingService>();
            // Also fully qualified through the Service sub-namespace, for the same reason as
            // SettingService.
            services.AddScoped<Service.MisRefbook.MisRefbookService>();

            // Файловое хранилище
            services.AddScoped<FileStorageService>();
            // These package services are scoped like FileStorageService, so within one scope they
            // share the same DbContext instance.
            services.AddScoped<ExportPackageGroupService>();
            services.AddScoped<ExportPackageService>();
            // Import counterpart of the export package services, scoped in the same way.
            services.AddScoped<ImportPackageService>();

            // The default IHttpClientFactory registration is always added, even when none of the
            // named clients below is configured.
            services.AddHttpClient();
            // A named client exists only when its URL is set. The Uri constructor inside the
            // lambda runs when the client is first created, so a malformed or relative URL fails
            // at that point, not at startup.
            if (options.NsiRosminzdrav != null && !string.IsNullOrEmpty(options.NsiRosminzdrav.Url))
            {
                // The handler callback accepts a server certificate only when the TLS validation
                // reported no policy errors. The same handler setup is repeated for every named
                // client below.
                services.AddHttpClient("NsiRosminzdrav", ctx => { ctx.BaseAddress = new Uri(options.NsiRosminzdrav.Url); })
                    .ConfigurePrimaryHttpMessageHandler(_ => new HttpClientHandler
                    {
                        ServerCertificateCustomValidationCallback = (sender, cert, chain, sslPolicyErrors) => sslPolicyErrors == System.Net.Security.SslPolicyErrors.None,
                    });
            }

            // Rosminzdrav services are registered even when the named client above is missing, so
            // a missing URL shows up only when these services try to use the client.
            services.AddScoped<NsiRosminzdravClientFactory>();
            services.AddScoped<NsiRosminzdravService>();
            services.AddScoped<FrnsiRefbookService>();
            services.AddScoped<FrnsiRefbookVersionService>();

            // Ffoms can have two named clients, "NsiFfoms" and "PortalNsiFfoms". Each is added
            // independently from Url and PortalUrl.
            if (options.NsiFfoms != null && !string.IsNullOrEmpty(options.NsiFfoms.Url))
            {
                services.AddHttpClient("NsiFfoms", ctx => { ctx.BaseAddress = new Uri(options.NsiFfoms.Url); })
                    .ConfigurePrimaryHttpMessageHandler(_ => new HttpClientHandler
                    {
                        ServerCertificateCustomValidationCallback = (sender, cert, chain, sslPolicyErrors) => sslPolicyErrors == System.Net.Security.SslPolicyErrors.None,
                    });
            }

            // The portal client is checked separately, so it can exist without the main Ffoms
            // client and the reverse.
            if (options.NsiFfoms != null && !string.IsNullOrEmpty(options.NsiFfoms.PortalUrl))
            {
                services.AddHttpClient("PortalNsiFfoms", ctx => { ctx.BaseAddress = new Uri(options.NsiFfoms.PortalUrl); })
                    .ConfigurePrimaryHttpMessageHandler(_ => new HttpClientHandler
                    {
                        ServerCertificateCustomValidationCallback = (sender, cert, chain, sslPolicyErrors) => sslPolicyErrors == System.Net.Security.SslPolicyErrors.None,
                    });
            }

            // The Ffoms services do not depend on either URL being configured to be registered.
            services.AddScoped<NsiFfomsService>();
            services.AddScoped<FfomsRefbookService>();
            services.AddScoped<FfomsRefbookVersionService>();

            // Esnsi, Rosstat and Esklp check their URL with IsNullOrWhiteSpace, so a
            // whitespace-only URL skips the client. Rosminzdrav and Ffoms use IsNullOrEmpty
            // instead.
            if (options.NsiEsnsi != null && !string.IsNullOrWhiteSpace(options.NsiEsnsi.Url))
            {
                // The named client is created with the configured Esnsi URL as its base address.
                services.AddHttpClient("NsiEsnsi", ctx => { ctx.BaseAddress = new Uri(options.NsiEsnsi.Url); })
                    .ConfigurePrimaryHttpMessageHandler(_ => new HttpClientHandler
                    {
                        ServerCertificateCustomValidationCallback = (sender, cert, chain, sslPolicyErrors) => sslPolicyErrors == System.Net.Security.SslPolicyErrors.None,
                    });
            }

            // The Esnsi services are registered whether or not the named client exists.
            services.AddScoped<NsiEsnsiService>();
            services.AddScoped<EsnsiRefbookService>();
            services.AddScoped<EsnsiRefbookVersionService>();

            // The Rosstat client is added only for a non-blank URL.
            if (options.NsiRosstat != null && !string.IsNullOrWhiteSpace(options.NsiRosstat.Url))
            {
                // The named client is created with the configured Rosstat URL as its base address.
                services.AddHttpClient("NsiRosstat", ctx => { ctx.BaseAddress = new Uri(options.NsiRosstat.Url); })
                    .ConfigurePrimaryHttpMessageHandler(_ => new HttpClientHandler
                    {
                        ServerCertificateCustomValidationCallback = (sender, cert, chain, sslPolicyErrors) => sslPolicyErrors == System.Net.Security.SslPolicyErrors.None,
                    });
            }

            // The Rosstat services are registered whether or not the named client exists.
            services.AddScoped<NsiRosstatService>();
            services.AddScoped<RosstatRefbookService>();
            services.AddScoped<RosstatRefbookVersionService>();

            // SyreRex and Sytadex get no named HTTP client here. Their data source settings reach
            // their services through the options singleton.
            services.AddScoped<NsiSyreRexService>();
            services.AddScoped<SyreRexRefbookService>();
            services.AddScoped<SyreRexRefbookVersionService>();

            // The Sytadex services are registered in every case, even with no data sources
            // configured.
            services.AddScoped<NsiSytadexService>();
            services.AddScoped<SytadexRefbookService>();
            services.AddScoped<SytadexRefbookVersionService>();

            // The Esklp client is added only for a non-blank URL.
            if (options.NsiEsklp != null && !string.IsNullOrWhiteSpace(options.NsiEsklp.Url))
            {
                // The named client is created with the configured Esklp URL as its base address.
                services.AddHttpClient("NsiEsklp", ctx => { ctx.BaseAddress = new Uri(options.NsiEsklp.Url); })
                    .ConfigurePrimaryHttpMessageHandler(_ => new HttpClientHandler
                    {
                        ServerCertificateCustomValidationCallback = (sender, cert, chain, sslPolicyErrors) => sslPolicyErrors == System.Net.Security.SslPolicyErrors.None,
                    });
            }

            // The Esklp services are registered whether or not the named client exists.
            services.AddScoped<NsiEsklpService>();
            services.AddScoped<EsklpRefbookVersionService>();

            // Протоколы инициализации
            services.AddScoped<ProtocolService>();

            // Сервис работы мис сущностями.
            services.AddScoped<MisEntityService>();
            // The type factory is a singleton, while the API factory is scoped. A singleton must
            // not take scoped services such as the DbContext through its constructor.
            services.AddSingleton<IMisRefbookApiTypeFactory, MisRefbookApiTypeFactory>();
            // Scoped, so each scope gets its own API factory and can use scoped services such as
            // the DbContext.
            services.AddScoped<IMisRefbookApiFactory, MisRefbookApiFactory>();

            // Сервис - очередь
            services.AddScoped<QueueTaskService>();
            // Singleton, so the scoped QueueTaskService instances and the hosted services all
            // resolve one shared BackgroundQueueTask object.
            services.AddSingleton<BackgroundQueueTask>();
            // A hosted service starts and stops with the application host.
            services.AddHostedService<QueueTaskHostedService>();

            // Registered separately from the queue hosted service, so it runs as its own
            // background service.
            services.AddHostedService<QueueTaskCleanupHostedService>();

            // Добавляем Quartz сервисы
            // https://www.quartz-scheduler.net/documentation/quartz-3.x/packages/microsoft-di-integration.html
            services.AddQuartz();

            // Опция WaitForJobsToComplete означает, что Quartz.NET будет ждать завершения выполняющихся задач во время остановки сервиса.
            services.AddQuartzHostedService(q => q.WaitForJobsToComplete = true);

            // Each scheduler is a singleton paired with a hosted initializer. The hosted services
            // start in registration order after the Quartz hosted service above.
            services.AddSingleton<RefbookLoadSchedulerService>();
            services.AddHostedService<RefbookLoadInitializerHostedService>();

            // Same singleton-and-hosted-initializer pairing as above, for maintenance.
            services.AddSingleton<MaintenanceSchedulerService>();
            services.AddHostedService<MaintenanceInitializerHostedService>();

            // The import and export services are registered in every case. Only their scheduled
            // jobs depend on the cron settings below.
            services.AddScoped<RefbookImportService>();
            services.AddScoped<RefbookExportService>();

            // Jobs are registered only when at least one cron string is set. With neither set,
            // Quartz runs without these two jobs.
            if (!string.IsNullOrWhiteSpace(options.RefbookImportCron) || !string.IsNullOrEmpty(options.RefbookExportCron))
            {
                // https://www.quartz-scheduler.net/documentation/quartz-3.x/packages/microsoft-di-integration.html
                services.AddQuartz(q =>
                {
                    // The import job and its trigger are added only when the import cron is
                    // non-blank. A non-empty but invalid cron expression makes Quartz throw when
                    // the trigger is built.
                    if (!string.IsNullOrWhiteSpace(options.RefbookImportCron))
                    {
                        // The job key ties the trigger to the job. The trigger identity
                        // "RefbookImportCron-trigger" must stay distinct from the export trigger
                        // identity.
                        var refbookImportCronJobKey = new JobKey("RefbookImportCron");
                        // DisallowConcurrentExecution prevents a second run of this job key while
                        // the previous run is still executing.
                        q.AddJob<Jobs.RefbookImportJob>(opts => opts.WithIdentity(refbookImportCronJobKey).DisallowConcurrentExecution());

                        q.AddTrigger(opts => opts
                            .ForJob(refbookImportCronJobKey)
                            .WithIdentity("RefbookImportCron-trigger")
                            .WithCronSchedule(options.RefbookImportCron));
                    }

                    // Unlike the import check, this one uses IsNullOrEmpty. A whitespace-only
                    // export cron that reaches here through directly built options would be passed
                    // to Quartz.
                    if (!string.IsNullOrEmpty(options.RefbookExportCron))
                    {
                        // The job key ties the trigger to the export job.
                        JobKey refbookExportCronJobKey = new JobKey("RefbookExportCron");
                        // The export job also refuses concurrent runs of its own key.
                        q.AddJob<Jobs.RefbookExportJob>(opts => opts.WithIdentity(refbookExportCronJobKey).DisallowConcurrentExecution());

                        // The export trigger fires on the export cron schedule.
                        q.AddTrigger(opts => opts
                            .ForJob(refbookExportCronJobKey)
                            .WithIdentity("RefbookExportCron-trigger")
                            .WithCronSchedule(options.RefbookExportCron!));
                    }
                });
            }

            // Hosted services start in the order they are registered. This one starts after the
            // Kafka consumers, the queue, Quartz and the scheduler initializers.
            services.AddHostedService<ProtocolInitializerHostedService>();

            // Controllers are found by loading the assembly by name, so the name must match the
            // deployed assembly.
            var assembly = System.Reflection.Assembly.Load("Sytadex.Nsi.Application");
            // The filter is added globally, so it applies to every action of every controller in
            // the application.
            services.AddControllers(k =>
                {
                    // ExceptionFilter comes from the shared Mis core library.
                    k.Filters.Add<ExceptionFilter>();
                })
                .AddApplicationPart(assembly)
                .AddControllersAsServices();

            // Adds the SignalR services. Hubs still have to be mapped by the host.
            services.AddSignalR();

            // Configured last. This writes the static Audit.NET configuration for the whole
            // process, so a later call to NsiApplicationInit replaces it.
            InitMisRefbookManualRecordAudit(options);

            return services;
        }

        /// <summary>
        /// Audit.Core.Configuration is process-wide, so this always replaces the audit data
        /// provider. It installs the Entity Framework provider only when auditing is enabled and a
        /// connection string is present; otherwise it installs the null provider.
        /// </summary>
        private static void InitMisRefbookManualRecordAudit(NsiApplicationInitOptions options)
        {
            // Both conditions are needed: without a connection string the cache query below could
            // not run.
            if (options.AuditRefbookManualRecords && !string.IsNullOrWhiteSpace(options.NsiConnectionString))
            {
                // Read on the first audited save: at registration the database is not migrated yet.
                var misRefbookCacheLoader = new Lazy<Dictionary<string, int>>(() =>
                {
                // Maps each refbook code to its refbook_id, for refbooks whose type name is 'mis'.
                // Dictionary.Add throws on a duplicate code. Lazy then keeps that exception and
                // rethrows it on every later audited save.
                Dictionary<string, int> misRefbookCache = new();
                // A separate short-lived connection is opened outside EF. It is disposed with the
                // using block once the table is read.
                using (NpgsqlConnection conn = new NpgsqlConnection(options.NsiConnectionString))
                {
                    // Open is synchronous and runs inside the Lazy factory, so the first audited
                    // insert waits for this query.
                    conn.Open();
                    using (NpgsqlCommand command = conn.CreateCommand())
                    {
                        // Finds the refbook type by name in the same statement. If no type named
                        // 'mis' exists, the subquery yields null, nothing matches and the cache
                        // stays empty.
                        command.CommandText = @"
select 
    code, 
    refbook_id 
from nsi_service.refbook 
where refbook_type_id = (select refbook_type_id from nsi_service.refbook_type rt where rt.name = 'mis');";
                        // A plain text command, not a stored procedure.
                        command.CommandType = System.Data.CommandType.Text;

                        // The reader is disposed by the using block after the rows are read.
                        using (var reader = command.ExecuteReader())
                        {
                            // Reads one row per 'mis' refbook.
                            while (reader.Read())
                            {
                                // Column 0 is the code, used as the key and matched later against
                                // the audited table name. Example: a row ("drug", 12) makes
                                // inserts into table "drug" map to refbook 12.
                                misRefbookCache.Add(reader[0].ToString(), Convert.ToInt32(reader[1]));
                            }
                        }
                    }
                }
                // Once built, the dictionary is reused for the rest of the process, so refbooks of
                // type 'mis' added later are not seen.
                return misRefbookCache;
                });

                // Runs for every audited entity entry. The result decides whether
                // Audit.EntityFramework stores a RefbookManualRecordEntity for that entry; true
                // stores one and false skips it.
                Func<AuditEvent, EventEntry, RefbookManualRecordEntity, bool> DestFuncDel =
                    (AuditEvent evt, EventEntry entry, RefbookManualRecordEntity refbookManualRecord) =>
                    {
                        // The action name is compared in upper case, so any casing of an insert
                        // matches. The table name lookup is case-sensitive against the refbook
                        // codes.
                        if (entry.Action.ToUpper() == "INSERT" &&
                            misRefbookCacheLoader.Value.TryGetValue(entry.Table, out int refbookId))
                        {
                            // Only the refbook id and record id are set.
                            // IgnoreMatchedProperties(true) keeps the library from copying
                            // same-named properties from the audited entity.
                            refbookManualRecord.RefbookId = refbookId;
                            // Only the first primary key value is used. Example: a key value 345
                            // on table "drug" with the cache entry ("drug", 12) gives RefbookId 12
                            // and RecordId 345. A non-numeric key makes Convert.ToInt32 throw.
                            refbookManualRecord.RecordId = Convert.ToInt32(entry.PrimaryKey.First().Value);
                            return true;
                        }

                        // Updates, deletes and tables that are not 'mis' refbooks produce no audit
                        // row.
                        return false;
                    };

                // Every audited entity type maps to the same RefbookManualRecordEntity, so the
                // action above alone decides what ends up in that table.
                Audit.Core.Configuration.Setup()
                    .UseEntityFramework(ef => ef
                        .AuditTypeMapper(t => typeof(RefbookManualRecordEntity))
                        .AuditEntityAction(DestFuncDel)
                        .IgnoreMatchedProperties(true));
            }
            else
            {
                // With auditing off, the null provider discards audit events.
                Audit.Core.Configuration.Setup()
                    .UseNullProvider();
            }
        }
    }
}
