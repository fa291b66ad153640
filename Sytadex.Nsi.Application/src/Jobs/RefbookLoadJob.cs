/*
 * Quartz job that handles one reference book, named by the "RefbookCode" job data entry, and
 * queues a download of its listed version through the matching version service. The refbook's type
 * name picks the source. For the Rosminzdrav, FFOMS and ESKLP sources it reads one listed version,
 * splits it into major and minor numbers, and queues only when no local RefbookVersion has that
 * pair. The other sources queue on every run. Failures inside a loader are logged and swallowed,
 * so Quartz sees the run as finished.
 */
using Sytadex.Nsi.Application.Service.Esklp;
using Sytadex.Nsi.Application.Service.Esnsi;
using Sytadex.Nsi.Application.Service.Ffoms;
using Sytadex.Nsi.Application.Service.Frnsi;
using Sytadex.Nsi.Application.Service.NsiEsklp;
using Sytadex.Nsi.Application.Service.NsiFfoms;
using Sytadex.Nsi.Application.Service.NsiRosminzdrav;
using Sytadex.Nsi.Application.Service.Rosstat;
using Sytadex.Nsi.Application.Service.SyreRex;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto.NsiEsklp;
using Sytadex.Nsi.DAL;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Quartz;

namespace Sytadex.Nsi.Application.Jobs
{
    public class RefbookLoadJob : IJob
    {
        private readonly NsiDbContext _context;
        private readonly ILogger<RefbookLoadJob> _logger;

        private readonly NsiRosminzdravService _nsiRosminzdravService;
        private readonly FrnsiRefbookVersionService _frnsiRefbookVersionService;

        private readonly NsiFfomsService _nsiFfomsService;
        private readonly FfomsRefbookVersionService _ffomsRefbookVersionService;

        private readonly NsiEsklpService _nsiEsklpService;
        private readonly EsklpRefbookVersionService _esklpRefbookVersionService;

        private readonly SyreRexRefbookVersionService _syreRexRefbookVersionService;

        private readonly EsnsiRefbookVersionService _esnsiRefbookVersionService;

        private readonly RosstatRefbookVersionService _rosstatRefbookVersionService;

        public RefbookLoadJob(NsiDbContext context, ILogger<RefbookLoadJob> logger, NsiRosminzdravService nsiRosminzdravService, FrnsiRefbookVersionService frnsiRefbookVersionService, NsiFfomsService nsiFfomsService, FfomsRefbookVersionService ffomsRefbookVersionService, NsiEsklpService nsiEsklpService, EsklpRefbookVersionService esklpRefbookVersionService, SyreRexRefbookVersionService syreRexRefbookVersionService, EsnsiRefbookVersionService esnsiRefbookVersionService, RosstatRefbookVersionService rosstatRefbookVersionService)
        {
            _context = context;
            _logger = logger;
            _nsiRosminzdravService = nsiRosminzdravService;
            _frnsiRefbookVersionService = frnsiRefbookVersionService;
            _nsiFfomsService = nsiFfomsService;
            _ffomsRefbookVersionService = ffomsRefbookVersionService;
            _nsiEsklpService = nsiEsklpService;
            _esklpRefbookVersionService = esklpRefbookVersionService;
            _syreRexRefbookVersionService = syreRexRefbookVersionService;
            _esnsiRefbookVersionService = esnsiRefbookVersionService;
            _rosstatRefbookVersionService = rosstatRefbookVersionService;
        }

        /// <summary>
        /// MergedJobDataMap combines job and trigger data, so the code can come from either. The
        /// refbook is loaded with its RefbookType because the dispatch below switches on that
        /// type's name.
        /// </summary>
        public async Task Execute(IJobExecutionContext context)
        {
            var refbookCode = context.MergedJobDataMap.GetString("RefbookCode");
            var refbook = await _context.Refbooks
                .Include(x => x.RefbookType)
                .FirstOrDefaultAsync(x => x.Code == refbookCode);

            _logger.LogInformation($"Создание задачи загрузки справочника '{refbook.RefbookType.Name}' - '{refbookCode}'");
            try
            {
                // Names are matched exactly and case-sensitively, and a name matching no case does
                // nothing beyond the start message.
                switch (refbook.RefbookType.Name)
                {
                    case "nsi.rosminzdrav.ru":
                        {
                            await LoadNsi(refbook);
                            break;
                        }
                    case "nsi.ffoms.ru":
                        {
                            await LoadFfoms(refbook);
                            break;
                        }
                    case "esklp.egisz.rosminzdrav.ru":
                        {
                            await LoadEsklp(refbook);
                            break;
                        }
                    case "syreRex":
                        {
                            await LoadSyreRex(refbook);
                            break;
                        }
                    case "esnsi":
                        {
                            await LoadEsnsi(refbook);
                            break;
                        }
                    case "rosstat":
                        {
                            await LoadRosstat(refbook);
                            break;
                        }
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                // Only the exception message is logged, without the stack trace, and the exception
                // isn't rethrown.
                _logger.LogError($"Ошибка созданиея задачи загрузки справочника '{refbook.RefbookType.Name}' - '{refbookCode}'. Ошибка: {e.Message}");
            }
        }

        private async Task LoadNsi(RefbookEntity refbook)
        {
            // Page 1 with page size 1 asks the source for a single entry, and that entry's version
            // is the one checked.
            var versions = await _nsiRosminzdravService.VersionsAsync(new Dto.NsiRosminzdrav.NsiRosminzdravVersionsRequest
            {
                Identifier = refbook.Code,
                PageNumber = 1,
                PageSize = 1,
            });

            var refbookVersion = versions.Items[0].Version;
            // Versions are expected as dot-separated integers: "2.15" gives major 2 and minor 15,
            // and any parts after the second are ignored. A version with no dot or with
            // non-numeric parts throws here, and Execute catches and logs it.
            var major = int.Parse(refbookVersion.Split(".")[0]);
            var minor = int.Parse(refbookVersion.Split(".")[1]);
            // The existence check is limited to this refbook's code, so the same version number
            // under another refbook doesn't count.
            var exist = await _context.RefbookVersions.AnyAsync(x => x.Refbook.Code == refbook.Code && x.Major == major && x.Minor == minor);
            if (!exist)
            {
                await _frnsiRefbookVersionService.QueueDownloadRefbookVersionAsync(refbook.Code, new Dto.Frnsi.QueueFrnsiRefbookVersionDownloadRequest
                {
                    Version = refbookVersion,
                });
            }
        }

        private async Task LoadFfoms(RefbookEntity refbook)
        {
            var versions = await _nsiFfomsService.VersionsAsync(new Dto.NsiFfoms.NsiFfomsVersionRequest
            {
                Identifier = refbook.Code,
                PageNumber = 1,
                PageSize = 1,
            });

            // FFOMS returns its entries in List rather than Items, and the first entry's Version
            // is parsed the same way as for Rosminzdrav.
            var refbookVersion = versions.List.FirstOrDefault().Version;
            var major = int.Parse(refbookVersion.Split(".")[0]);
            var minor = int.Parse(refbookVersion.Split(".")[1]);
            var exist = await _context.RefbookVersions.AnyAsync(x => x.Refbook.Code == refbook.Code && x.Major == major && x.Minor == minor);
            if (!exist)
            {
                await _ffomsRefbookVersionService.QueueDownloadRefbookVersionAsync(refbook.Code, new Dto.Ffoms.QueueFfomsRefbookVersionDownloadRequest
                {
                    Version = refbookVersion,
                });
            }
        }

        private async Task LoadEsklp(RefbookEntity refbook)
        {
            // The ESKLP listing isn't requested per refbook code. The first listed file stands for
            // the whole source, and the check below matches any refbook of the ESKLP type.
            var files = await _nsiEsklpService.FilesAsync(new NsiEsklpFileRequest
            {
                Page = 1,
                PerPage = 1,
            });

            var refbookVersion = files.Items[0].Version;
            var fileId = files.Items[0].FileId;
            var major = int.Parse(refbookVersion.Split(".")[0]);
            var minor = int.Parse(refbookVersion.Split(".")[1]);
            var exist = await _context.RefbookVersions.AnyAsync(x => x.Refbook.RefbookType.Name == "esklp.egisz.rosminzdrav.ru" && x.Major == major && x.Minor == minor);
            if (!exist)
            {
                // The first listed entry may carry a version but no FileId. In that case the
                // listing is paged 100 at a time to find an entry with the same version that does
                // have one.
                if (string.IsNullOrWhiteSpace(fileId))
                {
                    // total starts at int.MaxValue so the first page is always fetched, and after
                    // each page it becomes the reported TotalCount. With a TotalCount of 250,
                    // pages 1 to 3 are read and loadedCount reaches 300. The loop then ends if no
                    // match turned up.
                    var total = int.MaxValue;
                    var loadedCount = 0;
                    var page = 0;
                    while (loadedCount < total)
                    {
                        page += 1;
                        var filesPage = await _nsiEsklpService.FilesAsync(new NsiEsklpFileRequest
                        {
                            Page = page,
                            PerPage = 100,
                        });

                        var version = filesPage.Items.FirstOrDefault(x => x.Version == refbookVersion && !string.IsNullOrWhiteSpace(x.FileId));
                        if (version != null)
                        {
                            fileId = version.FileId;
                            break;
                        }

                        total = filesPage.TotalCount;
                        // loadedCount grows by the requested page size, not by the number of items
                        // actually returned.
                        loadedCount = loadedCount + 100;
                    }
                }

                // When the search finds nothing, fileId keeps its blank value from the first
                // listing and the request is queued with it.
                await _esklpRefbookVersionService.QueueDownloadRefbookVersionAsync(new Dto.Esklp.QueueEsklpRefbookVersionDownloadRequest
                {
                    FileId = fileId,
                    Version = refbookVersion,
                });
            }
        }

        /// <summary>
        /// SyreRex, ESNSI and Rosstat have no local version check here, so a download is queued on
        /// every run.
        /// </summary>
        private async Task LoadSyreRex(RefbookEntity refbook)
        {
            // The request DTO is sent with no fields set, so no version is chosen here.
            await _syreRexRefbookVersionService.QueueDownloadRefbookVersionAsync(refbook.Code, new Dto.SyreRex.QueueSyreRexVersionDownloadRequest());
        }

        private async Task LoadEsnsi(RefbookEntity refbook)
        {
            await _esnsiRefbookVersionService.QueueDownloadRefbookVersionAsync(refbook.Code);
        }

        private async Task LoadRosstat(RefbookEntity refbook)
        {
            await _rosstatRefbookVersionService.QueueDownloadRefbookVersionAsync(refbook.Code);
        }
    }
}
