/*
 * Imports protocol definition files that ship beside the application into the Protocols table at
 * startup. For each configured path it walks the matching folder under the assembly's "protocol"
 * directory recursively and parses every file as YAML or JSON. Each protocol is matched by Guid
 * against the stored rows. Unknown protocols are inserted, and known ones are rewritten only when
 * the file has a later LastChangeDate. Each file is saved on its own, so one bad file doesn't stop
 * the rest.
 */
using System.Reflection;
using Sytadex.Nsi.Application.Converters;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Protocol;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using System.Text.Json;

namespace Sytadex.Nsi.Application.Initializer
{
    public class ProtocolInitializerHostedService : IHostedService
    {
        private readonly IServiceProvider _serviceProvider;
        private readonly NsiApplicationInitOptions _protocolInitializerOptions;

        public ProtocolInitializerHostedService(IServiceProvider serviceProvider, NsiApplicationInitOptions protocolInitializerOptions)
        {
            _serviceProvider = serviceProvider;
            _protocolInitializerOptions = protocolInitializerOptions;
        }

        public async Task StartAsync(CancellationToken cancellationToken)
        {
            using var scope = _serviceProvider.CreateScope();
            var context = scope.ServiceProvider.GetService<NsiDbContext>();
            await DownloadProtocols(context);
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }

        private async Task DownloadProtocols(NsiDbContext context)
        {
            // A null InitProtocolPaths is treated as empty, so nothing is imported, and each entry
            // is relative to <assembly folder>/protocol.
            foreach (var protocolPath in _protocolInitializerOptions.InitProtocolPaths ?? [])
            {
                var directory = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "protocol", protocolPath);
                await DownloadProtocols(context, directory);
            }
        }

        private async Task DownloadProtocols(NsiDbContext context, string directory)
        {
            if (Directory.Exists(directory))
            {
                var files = Directory.GetFiles(directory);
                // The snapshot is re-read for every directory, so rows saved while handling a
                // parent folder are seen by its subfolders. Projecting to an anonymous type leaves
                // these rows untracked. That lets Update attach a new entity with the same Id
                // without a tracking clash.
                var protocols = context.Protocols.Select(x => new
                {
                    x.Id,
                    x.Guid,
                    x.LastChangeDate,
                }).ToList();

                foreach (var file in files)
                {
                    try
                    {
                        var protocol = GetProtocol(file);
                        var protocolExisting = protocols.FirstOrDefault(x => x.Guid == protocol.Guid);
                        if (protocolExisting == null)
                        {
                            var protocolEntity = new ProtocolEntity
                            {
                                Name = protocol.Name,
                                Guid = protocol.Guid,
                                LastChangeDate = protocol.LastChangeDate,
                                Data = JsonSerializer.Serialize(protocol),
                            };

                            context.Protocols.Add(protocolEntity);
                            context.SaveChanges();
                        }
                        else
                        {
                            var diff = protocol.LastChangeDate - protocolExisting.LastChangeDate;
                            // Rounding to hundredths of a second ignores tiny timestamp
                            // differences. A file 0.004 s newer rounds to 0.00 and is skipped,
                            // while one 0.02 s newer stays at 0.02 and is written. An older file
                            // gives a negative value and is also skipped.
                            if (Math.Round(diff.TotalSeconds, 2) > 0)
                            {
                                // Calling Update on a new instance marks every column modified, so
                                // Name and Data are replaced wholesale with the file's content.
                                var protocolEntity = new ProtocolEntity
                                {
                                    Id = protocolExisting.Id,
                                    Name = protocol.Name,
                                    Guid = protocol.Guid,
                                    LastChangeDate = protocol.LastChangeDate,
                                    Data = JsonSerializer.Serialize(protocol),
                                };

                                context.Protocols.Update(protocolEntity);
                                context.SaveChanges();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Serilog.Log.Error("Не удалось загрузить протокол: " + file, e);
                        // Clearing the tracker drops any entity the failed file left pending, so
                        // the next file's SaveChanges doesn't try to write it again.
                        context.ChangeTracker.Clear();
                    }
                }

                var subDirectories = Directory.GetDirectories(directory);
                foreach (var subDirectory in subDirectories)
                {
                    await DownloadProtocols(context, subDirectory);
                }
            }
        }

        private Protocol.Protocol GetProtocol(string filePath)
        {
            var protocolContent = File.ReadAllText(filePath);
            // Only the exact lowercase ".yaml" suffix selects the YAML reader. Every other file,
            // including ".yml", goes through System.Text.Json, and the stored Data is always JSON.
            if (filePath.EndsWith(".yaml"))
            {
                var serializer = new ProtocolYamlSerializer();
                return serializer.Deserialize(protocolContent);
            }
            else
            {
                return JsonSerializer.Deserialize<Protocol.Protocol>(protocolContent);
            }
        }
    }
}
