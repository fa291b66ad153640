using Sytadex.Mis.Core.Dto.Base.Journal;
using System.Linq.Expressions;

namespace Sytadex.Nsi.Application.Extensions;

/// <summary>
/// Расширения для EF
/// </summary>
public static class QueryExtensions
{
    /// <summary>
    /// Сортирует и разделяет результат на страницы
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="query"></param>
    /// <param name="journalFilter"></param>
    /// <returns></returns>
    public static IQueryable<T> SortAndPagging<T>(this IQueryable<T> query, BaseJournalFilter journalFilter)
    {
        // Paging applies even with no sort fields. PageNumber counts from 1, so page 2 with
        // PageSize 50 skips 50 rows and takes 50.
        if (journalFilter.Sort.Length != 0)
        {
            query = query
                .SortBy(journalFilter.Sort);
        }

        // Вывод только необходимой страницы с данными
        query = query
            .Skip((journalFilter.PageNumber - 1) * journalFilter.PageSize)
            .Take(journalFilter.PageSize);

        return query;
    }

    /// <summary>
    /// Сортирует результат
    /// </summary>
    /// <typeparam name="TSource"></typeparam>
    /// <param name="query"></param>
    /// <param name="sort"></param>
    /// <returns></returns>
    public static IQueryable<TSource> SortBy<TSource>(this IQueryable<TSource> query, string[] sort)
    {
        // Blank entries are ignored. Each entry is "Field", "Field asc" or "Field desc", and any
        // second word other than "asc" sorts descending.
        foreach (var sortField in sort.Where(x => !string.IsNullOrWhiteSpace(x)))
        {
            var sortFields = sortField.Trim().Split(" ");
            var isFirstSort = sortFields.Count() == 1 || sortFields[1] == "asc";
            // An IOrderedQueryable expression type means an order already exists, so later fields
            // become ThenBy tie-breakers instead of replacing it; an order applied by the caller
            // is extended the same way.
            var hasSort = query.Expression.Type == typeof(IOrderedQueryable<TSource>);

            query = isFirstSort ?
                hasSort ? (query as IOrderedQueryable<TSource>)!.ThenBy(ToLambda<TSource>(sortFields[0]))
                : query.OrderBy(ToLambda<TSource>(sortFields[0])) :
                hasSort ? (query as IOrderedQueryable<TSource>)!.ThenByDescending(ToLambda<TSource>(sortFields[0]))
                : query.OrderByDescending(ToLambda<TSource>(sortFields[0]));
        }

        return query;
    }

    /// <summary>
    /// Converts the provided column (T) to linq expression
    /// </summary>
    /// <typeparam name="T">Type of the column</typeparam>
    /// <param name="propertyName">Name of the column</param>
    /// <returns>linq expression for the provided column</returns>
    private static Expression<Func<T, object>> ToLambda<T>(string propertyName)
    {
        var splitted = propertyName.Split('.');
        var parameter = Expression.Parameter(typeof(T));
        Expression body = parameter;

        foreach (var prop in splitted)
        {
            body = Expression.Property(body, prop);
        }

        var convert = Expression.Convert(body, typeof(object));
        return Expression.Lambda<Func<T, object>>(convert, parameter);
    }
};
