/*
 * Registers a refbook passport from an external SQL Server source named in the request. The source
 * is looked up in the startup options, and the refbook code is built from the source table and the
 * source suffix. A code that is already registered is rejected. The table caption is read from the
 * source's x_DocTypeDef and saved as a new refbook of type syreRex.
 */
using Sytadex.Mis.Core.Common.Exceptions;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto.SyreRex;
using Microsoft.EntityFrameworkCore;
using System.Data.SqlClient;

namespace Sytadex.Nsi.Application.Service.SyreRex;

/// <summary>
/// Сервис справочников SyreRex (ТМ): регистрация паспорта справочника. Версии загружает <see cref="SyreRexRefbookVersionService"/>.
/// </summary>
public class SyreRexRefbookService
{
    private readonly NsiDbContext _context;
    private readonly NsiApplicationInitOptions _nsiSyreRexOptions;

    public SyreRexRefbookService(NsiDbContext context, NsiApplicationInitOptions nsiSyreRexOptions)
    {
        _context = context;
        _nsiSyreRexOptions = nsiSyreRexOptions;
    }

    /// <summary>
    /// Загрузить сведения о справочнике из SyreRex
    /// </summary>
    public async Task DownloadRefbookAsync(SyreRexRefbookDownloadRequest syreRexRefbookDownloadRequest, CancellationToken cancellationToken = default)
    {
        // The source is matched by exact name. An unknown name ends in a DomainException before
        // any database is touched.
        var dataSource = _nsiSyreRexOptions.NsiSyreRex.DataSources.FirstOrDefault(x => x.Name == syreRexRefbookDownloadRequest.DataSourceName);
        if (dataSource == null)
        {
            throw new DomainException($"Указанный источник данных '{syreRexRefbookDownloadRequest.DataSourceName}' не найден");
        }

        // Код справочника — таблица источника и суффикс источника ("HeadTable_Suffix"), как в поиске справочников.
        var tableName = syreRexRefbookDownloadRequest.Code.Replace("_" + dataSource.Suffix, string.Empty);
        // With suffix X, request code Doc_X gives table Doc and code Doc_X, and request code Doc
        // gives the same pair. Replace removes every _X, so A_X_B gives table A_B and code A_B_X.
        var code = tableName + "_" + dataSource.Suffix;
        // The duplicate check runs before the external connection opens and uses the full code,
        // which the refbook mapping keeps unique.
        if (await _context.Refbooks.AnyAsync(x => x.Code == code, cancellationToken)) throw new Exception("Паспорт справочника уже загружен");

        await using var connection = new SqlConnection(dataSource.ConnectionString);
        await connection.OpenAsync(cancellationToken);
        await using var command = new SqlCommand("select top 1 Caption from x_DocTypeDef where HeadTable = @tableName", connection);
        command.Parameters.AddWithValue("@tableName", tableName);

        // Name is null when no row matches or the caption is NULL, because the as cast turns null
        // or DBNull into null. RefbookType is null when no syreRex type exists.
        var refbook = new RefbookEntity()
        {
            Code = code,
            Name = await command.ExecuteScalarAsync(cancellationToken) as string,
            RefbookType = await _context.RefbookTypes.FirstOrDefaultAsync(x => x.Name == "syreRex", cancellationToken)
        };

        await _context.Refbooks.AddAsync(refbook, cancellationToken);
        await _context.SaveChangesAsync(cancellationToken);
    }
}
