using Sytadex.Mis.Core.Dto.Enums.Tools;
using System.Linq.Expressions;

namespace Sytadex.Mis.Core.Common.Extensions;

/// <summary>
/// Расширения для сортировки из результатов сортировки
/// </summary>
public static class QueryableSortExtensions
{
    /// <summary>
    /// Вызывает OrderBy / ThenBy в запросе, основываясь на <seealso cref="SortExpression{TEntity}"/> из <paramref name="sortExpressions"/>
    /// </summary>
    /// <exception cref="ArgumentException"></exception>
    /// <exception cref="InvalidOperationException"></exception>
    public static IOrderedQueryable<TEntity> ApplySorting<TEntity>(this IQueryable<TEntity> queryable, params SortExpression<TEntity>[] sortExpressions) where TEntity : class
    {
        // An empty array is rejected, since nothing could start the ordering.
        if (sortExpressions.Length == 0)
            throw new ArgumentException("Не были переданы выражения для сортировки TEntity.");

        IOrderedQueryable<TEntity>? sorted = null;

        foreach (var (expression, sortOrder) in sortExpressions)
        {
            // Only the first key uses OrderBy and later keys use ThenBy, so earlier keys stay
            // primary. Example: (Name, Asc), (Date, Desc) sorts by Name, then Date descending
            // within equal names.
            if (sorted == null)
            {
                // Any SortOrder other than Asc sorts descending.
                sorted = sortOrder == SortOrder.Asc
                    ? queryable.OrderBy(expression)
                    : queryable.OrderByDescending(expression);
            }
            else
            {
                sorted = sortOrder == SortOrder.Asc
                    ? sorted.ThenBy(expression)
                    : sorted.ThenByDescending(expression);
            }
        }

        // With a non-empty array sorted is always set, so this throw is not reached.
        return sorted ?? throw new InvalidOperationException("Произошла ошибка при попытке сортировки TEntity");
    }
}

/// <param name="Expression">Выражение для сортировки</param>
/// <param name="SortOrder">Порядок выполнения сортировки для выражения</param>
public record SortExpression<TEntity>(Expression<Func<TEntity, object>> Expression, SortOrder SortOrder) where TEntity : class;
