/*
 * Fetches, for each import package group, the export packages from its data source that are newer
 * than the last package imported locally and not yet loaded. It then downloads them oldest first.
 * Packages are read page by page through SytadexRefbookService and collected before any download
 * starts. A failure in one group is logged, and the remaining groups still run.
 */
using Microsoft.EntityFrameworkCore;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Application.Service.Sytadex;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.Sytadex;
using CsvHelper;
using Serilog;
using System;

namespace Sytadex.Nsi.Application.Service.Refbook;

public class RefbookImportService
{
    private NsiDbContext _context;
    private SytadexRefbookService _сleverRefbookService;

    public RefbookImportService(NsiDbContext context, SytadexRefbookService сleverRefbookService)
    {
        _context = context;
        _сleverRefbookService = сleverRefbookService;
    }

    public async Task LoadAsync()
    {
        var importPackageGroups = await _context.ImportPackageGroups.ToListAsync();
        foreach (var importPackageGroup in importPackageGroups)
        {
            try
            {
                // The highest local version marks where the import stopped. A group with no import
                // packages yet is skipped entirely, so nothing is fetched for it.
                var lastImportPackage = await _context.ImportPackages
                    .Where(x => x.ImportPackageGroupId == importPackageGroup.Id)
                    .OrderByDescending(x => x.Version)
                    .FirstOrDefaultAsync();
                if (lastImportPackage == null)
                {
                    continue;
                }

                var forLoadExportPackages = new List<SytadexRefbookExportPackageView>();
                // Pages of 100 are requested, newest first, limited to versions above the last
                // imported one.
                var sytadexRefbookExportPackageRequest = new SytadexRefbookExportPackageRequest()
                {
                    DataSourceName = importPackageGroup.DataSourceName,
                    ExportPackageGroupName = importPackageGroup.Name,
                    VersionMoreThan = lastImportPackage.Version,
                    PageNumber = 1,
                    PageSize = 100,
                    Sort = new string[]
                    {
                        "version desc"
                    }
                };
                var сleverRefbookExportPackages = await _сleverRefbookService.ListExportPackageViewAsync(sytadexRefbookExportPackageRequest);
                forLoadExportPackages.AddRange(сleverRefbookExportPackages.Items.Where(x => !x.IsLoaded));

                // Paging goes on while the page is non-empty and its last, oldest entry is not
                // loaded. An empty page, or a loaded last entry, stops the loop.
                while (сleverRefbookExportPackages.Items.Count() > 0 && !сleverRefbookExportPackages.Items.Last().IsLoaded)
                {
                    sytadexRefbookExportPackageRequest.PageNumber += 1;

                    сleverRefbookExportPackages = await _сleverRefbookService.ListExportPackageViewAsync(sytadexRefbookExportPackageRequest);
                    forLoadExportPackages.AddRange(сleverRefbookExportPackages.Items.Where(x => !x.IsLoaded));
                }

                // Downloads go in ascending version order. For example, collected versions 7, 9, 8
                // are downloaded as 7, 8, 9.
                forLoadExportPackages = forLoadExportPackages.OrderBy(x => x.Version).ToList();
                foreach (var forLoadExportPackage in forLoadExportPackages)
                {
                    await _сleverRefbookService.ExportPackageDownloadAsync(
                        importPackageGroup.DataSourceName, forLoadExportPackage.Id, true, true, true);
                }
            }
            catch(Exception ex)
            {
                // Catching here limits a failure to the current group, so the foreach continues
                // with the next one.
                Log.Error($"Не удалось загрузить справочники источника '{importPackageGroup.DataSourceName}'", ex);
            }
        }
    }
}
