using AutoMapper;
using Sytadex.Mis.Core.Dto.Base.Journal;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Dto;
using Microsoft.EntityFrameworkCore;

namespace Sytadex.Nsi.Application.Service;

/// <summary>
/// Базовый сервис списков: подсчёт, сортировка, разбиение на страницы и преобразование записей.
/// </summary>
public abstract class ListService
{
    /// <summary>
    /// Маппер
    /// </summary>
    protected readonly IMapper _mapper;

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="mapper">Маппер</param>
    protected ListService(IMapper mapper)
    {
        _mapper = mapper;
    }

    /// <summary>
    /// Получить страницу списка
    /// </summary>
    /// <typeparam name="TView">Тип элемента списка</typeparam>
    /// <typeparam name="TEntity">Тип сущности</typeparam>
    /// <param name="query">Отфильтрованный запрос</param>
    /// <param name="filter">Сортировка и страница</param>
    /// <param name="cancellationToken"></param>
    /// <returns>Страница списка</returns>
    protected async Task<PageList<TView>> PageListAsync<TView, TEntity>(IQueryable<TEntity> query, BaseJournalFilter filter, CancellationToken cancellationToken = default)
    {
        var totalCount = await query.CountAsync(cancellationToken);
        var items = await query.SortAndPagging(filter).ToListAsync(cancellationToken);

        // Преобразование в памяти: профили используют AfterMap и MapFrom с делегатами.
        return new PageList<TView>
        {
            Items = items.Select(x => _mapper.Map<TView>(x)).ToList(),
            Page = new PageListDetail
            {
                TotalCount = totalCount,
                PageNumber = filter.PageNumber,
                PageSize = filter.PageSize
            }
        };
    }
}
