using AutoMapper;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.MisRefbook;
using Sytadex.Nsi.Dto.Refbook;
using Microsoft.EntityFrameworkCore;

namespace Sytadex.Nsi.Application.Service.MisRefbook;

/// <summary>
/// Публичный список внутренних справочников (тип "mis"), который запрашивают другие экземпляры НСИ.
/// </summary>
public class MisRefbookService(IMapper mapper, NsiDbContext context) : ListService(mapper)
{
    private readonly NsiDbContext _context = context;

    /// <summary>
    /// Получить внутренние справочники по строке поиска и коду
    /// </summary>
    /// <param name="misRefbookRequest">Отбор: Term — часть наименования или кода, Code — точный код</param>
    /// <param name="cancellationToken"></param>
    /// <returns>Страница справочников</returns>
    public async Task<PageList<RefbookView>> ListViewAsync(MisRefbookRequest misRefbookRequest, CancellationToken cancellationToken)
    {
        var queryItems = _context.Refbooks
            .Include(x => x.Versions)
            .Where(x => x.RefbookType.Name == "mis");

        if (!string.IsNullOrWhiteSpace(misRefbookRequest.Term))
        {
            queryItems = queryItems.Where(x =>
                EF.Functions.ILike(x.Name, $"%{misRefbookRequest.Term}%")
                || EF.Functions.ILike(x.Code, $"%{misRefbookRequest.Term}%"));
        }

        if (!string.IsNullOrWhiteSpace(misRefbookRequest.Code))
        {
            queryItems = queryItems.Where(x => x.Code == misRefbookRequest.Code);
        }

        return await PageListAsync<RefbookView, RefbookEntity>(queryItems, misRefbookRequest, cancellationToken);
    }
}
