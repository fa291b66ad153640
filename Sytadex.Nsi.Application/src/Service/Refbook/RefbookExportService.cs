/*
 * Queues export package generation for each export package group that has refbooks to export. For
 * each group, a preview is asked of ExportPackageService first. Generation is queued with exactly
 * the refbook codes that preview returned.
 */
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto.ExportPackage;
using Microsoft.EntityFrameworkCore;
using Sytadex.Nsi.Application.Service.Sytadex;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.Sytadex;

namespace Sytadex.Nsi.Application.Service.Refbook;

public class RefbookExportService
{
    private NsiDbContext _context;
    private ExportPackageService _exportPackageService;

    public RefbookExportService(NsiDbContext context, ExportPackageService exportPackageService)
    {
        _context = context;
        _exportPackageService = exportPackageService;
    }
    public async Task LoadAsync()
    {
        var exportPackageGroups = await _context.ExportPackageGroups.ToListAsync();
        foreach (var exportPackageGroup in exportPackageGroups)
        {
            // The preview only decides whether to queue and which codes to include; it is not kept
            // after this.
            var preview = await _exportPackageService.PreviewGenerateAsync(new ()
            {
                ExportPackageGroupId = exportPackageGroup.Id,
            });
            // Groups whose preview lists no refbooks get no queued job. An exception here is not
            // caught, so it stops the loop over the remaining groups.
            if (preview.Refbooks.Count > 0)
            {
                await _exportPackageService.QueueGenerateAsync(new ()
                {
                    ExportPackageGroupId = exportPackageGroup.Id,
                    RefbookCodes = preview.Refbooks.Select(x => x.RefbookCode).ToList()
                });
            }
        }
    }
}
