/*
 * Works with remote reference-book portals that are configured as named data sources. Each public
 * method first finds its data source by exact name and throws DomainException if the name is
 * unknown. It then builds a relative URL, sends it with a new HttpClient rooted at that source's
 * NsiApiUrl, and reads the JSON reply. Refbook download stores a local RefbookEntity whose code
 * carries the source suffix. Package listing merges a remote page with the local ImportPackages
 * table. Package download is either queued as a persisted QueueTaskEntity or run directly, which
 * posts to the portal, stores the zip and hands the stored path to ImportPackageService.
 */
using AutoMapper;
using Sytadex.Mis.Core.Common.Exceptions;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Service.QueueTask;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.Sytadex;
using Sytadex.Nsi.Dto.ExportPackage;
using Sytadex.Nsi.Dto.Refbook;
using Sytadex.Nsi.Dto.SyreRex;
using Microsoft.EntityFrameworkCore;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;

namespace Sytadex.Nsi.Application.Service.Sytadex;

public class SytadexRefbookService:
    ListService
{
    private readonly NsiDbContext _context;
    /// <summary>
    /// Every data-source lookup in this class reads from this options object.
    /// </summary>
    private readonly NsiApplicationInitOptions _nsiSytadexOptions;
    private readonly NsiApplicationInitOptions _nsiApplicationInitOptions;
    private readonly ImportPackageService _importPackageService;
    private readonly FileStorageService _fileStorageService;
    private readonly QueueTaskService _queueTaskService;

    public SytadexRefbookService(
        IMapper mapper,
        NsiDbContext context,
        NsiApplicationInitOptions nsiSytadexOptions,
        NsiApplicationInitOptions nsiApplicationInitOptions,
        ImportPackageService importPackageService,
        FileStorageService fileStorageService,
        QueueTaskService queueTaskService)
        : base(mapper)
    {
        _context = context;
        _nsiSytadexOptions = nsiSytadexOptions;
        _importPackageService = importPackageService;
        _nsiApplicationInitOptions = nsiApplicationInitOptions;
        _fileStorageService = fileStorageService;
        _queueTaskService = queueTaskService;
    }

    public async Task DownloadRefbookAsync(SytadexRefbookDownloadRequest sytadexRefbookDownloadRequest)
    {
        // FirstOrDefault picks the first source whose Name matches exactly, so with duplicate
        // names the earlier entry wins.
        var dataSource = _nsiSytadexOptions.NsiSytadex.DataSources.FirstOrDefault(x => x.Name == sytadexRefbookDownloadRequest.DataSourceName);
        if (dataSource == null)
        {
            throw new DomainException($"Указанный источник данных '{sytadexRefbookDownloadRequest.DataSourceName}' не найден");
        }

        // Local codes carry "_" plus the source suffix, so this strips it before asking the
        // portal. For example, "drugs_p1" with suffix "p1" is sent as "drugs". Replace removes
        // every occurrence of "_p1" in the code, not only a trailing one. pageSize=1 means only
        // the first matching refbook is fetched.
        var queryString = $"misRefbook/view?pageSize=1&pageNumber=1&code={sytadexRefbookDownloadRequest.Code.Replace("_" + dataSource.Suffix, string.Empty)}";
        var httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, queryString);

        using var httpClient = new HttpClient();

        httpClient.BaseAddress = new Uri(dataSource.NsiApiUrl);
        var response = await httpClient.SendAsync(httpRequestMessage);
        var pageRefbooks = await response.Content.ReadFromJsonAsync<PageList<RefbookView>>();
        // If the portal returns no items, this is null.
        var loadingRefbook = pageRefbooks.Items.FirstOrDefault();
        if (loadingRefbook == null)
        {
            throw new DomainException($"Справочник '{sytadexRefbookDownloadRequest.Code}' не найден в источнике данных '{sytadexRefbookDownloadRequest.DataSourceName}'");
        }

        // When no type named "sytadex" exists, the refbook is saved with a null RefbookType.
        var refbookType = await _context.RefbookTypes.FirstOrDefaultAsync(x => x.Name == "sytadex");
        // The suffix is appended again to the portal's code, which makes the round trip with the
        // query above. For example, "drugs" becomes "drugs_p1", so refbooks of the same code from
        // different sources get distinct local codes.
        var refbook = new RefbookEntity()
        {
            Code = loadingRefbook.Code + "_" + dataSource.Suffix,
            Name = loadingRefbook.Name,
            RefbookType = refbookType,
        };
        _context.Refbooks.Add(refbook);
        // The entity is saved at once and no existing refbook with the same code is looked up
        // first.
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Получить все группы пакетов обмена
    /// </summary>
    public async Task<PageList<SytadexRefbookExportPackageGroupView>> ListExportPackageGroupViewAsync(SytadexRefbookExportPackageGroupRequest sytadexRefbookExportPackageGroupRequest, CancellationToken cancellationToken)
    {
        var dataSource = _nsiSytadexOptions.NsiSytadex.DataSources.FirstOrDefault(x => x.Name == sytadexRefbookExportPackageGroupRequest.DataSourceName);
        if (dataSource == null)
        {
            throw new DomainException($"Указанный источник данных '{sytadexRefbookExportPackageGroupRequest.DataSourceName}' не найден");
        }

        // PageSize and PageNumber are passed straight through. Term is added only when it is not
        // null or whitespace.
        var queryString = $"exportPackageGroup/view?pageSize={sytadexRefbookExportPackageGroupRequest.PageSize}&pageNumber={sytadexRefbookExportPackageGroupRequest.PageNumber}";
        if (!string.IsNullOrWhiteSpace(sytadexRefbookExportPackageGroupRequest.Term))
        {
            queryString += $"&term={sytadexRefbookExportPackageGroupRequest.Term}";
        }

        HttpRequestMessage httpRequestMessage;
        // Each sort entry becomes its own repeated parameter. For example, ["name", "-id"] appends
        // "&sort=name&sort=-id". A null or empty Sort adds nothing.
        if (sytadexRefbookExportPackageGroupRequest.Sort != null && sytadexRefbookExportPackageGroupRequest.Sort.Count() > 0)
        {
            foreach (var sort in sytadexRefbookExportPackageGroupRequest.Sort)
            {
                queryString += $"&sort={sort}";
            }
        }
        httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, queryString);

        using (var httpClient = new HttpClient())
        {
            httpClient.BaseAddress = new Uri(dataSource.NsiApiUrl);
            var response = await httpClient.SendAsync(httpRequestMessage);
            // The reply body is returned as the portal's own page, with no local data merged in.
            return await response.Content.ReadFromJsonAsync<PageList<SytadexRefbookExportPackageGroupView>>();
        }
    }

    /// <summary>
    /// Получить все пакеты обмена
    /// </summary>
    public async Task<PageList<SytadexRefbookExportPackageView>> ListExportPackageViewAsync(SytadexRefbookExportPackageRequest сleverRefbookExportPackageRequest, CancellationToken cancellationToken = default)
    {
        var dataSource = _nsiSytadexOptions.NsiSytadex.DataSources.FirstOrDefault(x => x.Name == сleverRefbookExportPackageRequest.DataSourceName);
        if (dataSource == null)
        {
            throw new DomainException($"Указанный источник данных '{сleverRefbookExportPackageRequest.DataSourceName}' не найден");
        }

        // The optional filters are appended in a fixed order and only when present. For example,
        // group id 5 with no term gives "...&pageNumber=1&exportPackageGroupId=5".
        string queryString = $"exportPackage/view?pageSize={сleverRefbookExportPackageRequest.PageSize}&pageNumber={сleverRefbookExportPackageRequest.PageNumber}";
        if (!string.IsNullOrWhiteSpace(сleverRefbookExportPackageRequest.Term))
            queryString += $"&term={сleverRefbookExportPackageRequest.Term}";
        if (сleverRefbookExportPackageRequest.ExportPackageGroupId.HasValue)
            queryString += $"&exportPackageGroupId={сleverRefbookExportPackageRequest.ExportPackageGroupId}";
        if(!string.IsNullOrWhiteSpace(сleverRefbookExportPackageRequest.ExportPackageGroupName))
            queryString += $"&exportPackageGroupName={сleverRefbookExportPackageRequest.ExportPackageGroupName}";
        if(сleverRefbookExportPackageRequest.VersionMoreThan.HasValue)
            queryString += $"&versionMoreThan={сleverRefbookExportPackageRequest.VersionMoreThan}";

        if (сleverRefbookExportPackageRequest.Sort != null && сleverRefbookExportPackageRequest.Sort.Count() > 0)
        {
            foreach (var sort in сleverRefbookExportPackageRequest.Sort)
            {
                queryString += $"&sort={sort}";
            }
        }

        var httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, queryString);

        using var httpClient = new HttpClient();
        httpClient.BaseAddress = new Uri(dataSource.NsiApiUrl);
        var response = await httpClient.SendAsync(httpRequestMessage);
        var exportPackages = await response.Content.ReadFromJsonAsync<PageList<ExportPackageView>>();

        // Loads every import package whose group belongs to this data source, not just those on
        // the current page, so the loaded check below runs in memory against the full local set.
        var importPackages = await _context.ImportPackages
            .Include(x => x.ImportPackageGroup)
            .Where(x => x.ImportPackageGroup.DataSourceName == сleverRefbookExportPackageRequest.DataSourceName)
            .ToListAsync();

        // The paging numbers are copied from the portal's reply, so the totals describe the remote
        // list rather than the local one.
        var pageList = new PageList<SytadexRefbookExportPackageView>();
        pageList.Page = new PageListDetail()
        {
            PageSize = exportPackages.Page.PageSize,
            PageNumber = exportPackages.Page.PageNumber,
            TotalCount = exportPackages.Page.TotalCount
        };
        var items = new List<SytadexRefbookExportPackageView>();
        foreach (var exportPackage in exportPackages.Items)
        {
            var item = new SytadexRefbookExportPackageView();
            item.Id = exportPackage.Id;
            item.Version = exportPackage.Version;
            item.CreateDate = exportPackage.CreateDate;
            item.ExportPackageGroup = new SytadexRefbookExportPackageGroupView()
            {
                Id = exportPackage.ExportPackageGroup.Id,
                Name = exportPackage.ExportPackageGroup.Name
            };
            // A remote package counts as loaded when some local import package has the same group
            // name and the same version. Matching uses the group name, not the remote group id.
            // For example, a remote package in group "Drugs" at version 7 is loaded only if a
            // local package in group "Drugs" has version 7.
            item.IsLoaded = importPackages.Any(x => x.ImportPackageGroup.Name == exportPackage.ExportPackageGroup.Name && x.Version == exportPackage.Version);
            items.Add(item);
        }
        pageList.Items = items;
        return pageList;
    }

    /// <summary>
    /// Поставить на загрузку пакет обмена
    /// </summary>
    public async Task<Guid> QueueExportPackageDownloadAsync(SytadexRefbookExportPackageDownloadRequest sytadexRefbookExportPackageDownloadRequest, CancellationToken cancellationToken = default)
    {
        // The context captures every request parameter, so whatever runs the task later has all of
        // them.
        var queueTaskContext = new QueueTaskSytadexRefbookExportPackageDownloadContext(sytadexRefbookExportPackageDownloadRequest.DataSourceName,
            sytadexRefbookExportPackageDownloadRequest.ExportPackageId, sytadexRefbookExportPackageDownloadRequest.ValidatePreviousPackage,
            sytadexRefbookExportPackageDownloadRequest.KafkaPublish, sytadexRefbookExportPackageDownloadRequest.ExecuteRelatedProtocols);

        var queueTask = QueueTaskEntity.New(QueueTaskTypeEnum.SytadexRefbookExportPackageDownload, "Загрузка пакета справочников с портала", queueTaskContext);
        await _context.QueueTasks.AddAsync(queueTask, cancellationToken);
        // The task row is saved before RunAsync, so it exists in the database before it is
        // started.
        await _context.SaveChangesAsync(cancellationToken);

        // The returned id comes from RunAsync, not from the entity built above.
        var id = await _queueTaskService.RunAsync(queueTask, cancellationToken);

        return id;
    }

    /// <summary>
    /// Скачать пакет обмена
    /// </summary>
    public async Task ExportPackageDownloadAsync(string dataSourceName, int exportPackageId, bool validatePreviousPackage, bool kafkaPublish, bool executeRelatedProtocols, CancellationToken cancellationToken = default)
    {
        var dataSource = _nsiSytadexOptions.NsiSytadex.DataSources.FirstOrDefault(x => x.Name == dataSourceName);
        if (dataSource == null)
        {
            throw new DomainException($"Указанный источник данных '{dataSourceName}' не найден");
        }

        // The folder is specific to one source and package, for example <temp>/portal/42.
        // Leftovers from an earlier run are removed before it is recreated, and the finally block
        // removes it again whether the download succeeds or throws.
        var tempImportPath = Path.Combine(Path.GetTempPath(), dataSourceName, exportPackageId.ToString());
        try
        {
            if (Directory.Exists(tempImportPath))
            {
                Directory.Delete(tempImportPath, true);
            }
            Directory.CreateDirectory(tempImportPath);

            using (var httpClient = new HttpClient())
            {
                httpClient.BaseAddress = new Uri(dataSource.NsiApiUrl);
                // This allows up to 600 seconds for the request, instead of HttpClient's default
                // of 100.
                httpClient.Timeout = TimeSpan.FromSeconds(600);

                // The package id goes in a JSON POST body rather than in the query string.
                var json = JsonSerializer.Serialize(new ExportPackageDownloadRequest() { ExportPackageId = exportPackageId });
                var response = await httpClient.PostAsync("exportPackage/download", new StringContent(json, Encoding.UTF8, "application/json"));
                // A non-success status throws HttpRequestException here, so nothing is stored or
                // imported for a failed response.
                response.EnsureSuccessStatusCode();

                // The file is named "{dataSourceName}_{exportPackageId}.zip", for example
                // "portal_42.zip". The path returned by the storage service is what the import
                // step receives.
                var filePath = await _fileStorageService.AddFileAsync($"{dataSourceName}_{exportPackageId}.zip", response.Content, cancellationToken);

                // The three import flags are forwarded unchanged, together with the stored file
                // path and the source name.
                await _importPackageService.DownloadAsync( validatePreviousPackage, kafkaPublish, executeRelatedProtocols, filePath, dataSourceName, cancellationToken);
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            // This runs on both success and failure, so the temp folder does not outlive the call.
            if (Directory.Exists(tempImportPath))
            {
                Directory.Delete(tempImportPath, true);
            }
        }
    }
}
