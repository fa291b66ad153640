/*
 * Sorts and pages in-memory sequences using a journal filter's sort strings and page fields.
 * SortAndPagging applies SortBy only when sort entries exist, then skips and takes one page.
 * SortBy turns each "path [asc|desc]" entry into a compiled property-access lambda from ToLambda
 * and chains the orderings.
 */
using Sytadex.Mis.Core.Dto.Base.Journal;
using System.Linq.Expressions;

namespace Sytadex.Nsi.Application.Extensions;

/// <summary>
/// Расширения для IEnumerable
/// </summary>
public static class EnumerableExtensions
{
    /// <summary>
    /// Pages are numbered from 1. For example, PageNumber 3 with PageSize 20 skips 40 items and
    /// returns the next 20.
    /// </summary>
    public static IEnumerable<T> SortAndPagging<T>(this IEnumerable<T> query, BaseJournalFilter journalFilter)
    {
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

    public static IEnumerable<TSource> SortBy<TSource>(this IEnumerable<TSource> query, string[] sort)
    {
        IOrderedEnumerable<TSource>? ordered = null;
        foreach (var sortField in sort)
        {
            var sortFields = sortField.Trim().Split(" ");
            var key = ToLambda<TSource>(sortFields[0]).Compile();
            // Ascending applies only when there is no second token or it is exactly "asc", so
            // "desc" or any other word sorts descending.
            var ascending = sortFields.Count() == 1 || sortFields[1] == "asc";
            ordered = ordered == null
                ? (ascending ? query.OrderBy(key) : query.OrderByDescending(key))
                : (ascending ? ordered.ThenBy(key) : ordered.ThenByDescending(key));
        }

        // With an empty sort array the input is returned in its original order.
        return ordered ?? query;
    }

    /// <summary>
    /// A dotted path such as "Refbook.Name" becomes x =&gt; (object)x.Refbook.Name, and an unknown
    /// property name makes Expression.Property throw.
    /// </summary>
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
