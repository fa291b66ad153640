/*
 * Tests rules of the shared core library without starting the program: ApplySorting's ordering by
 * several keys, how ExceptionFilter turns exceptions into ProblemDetails, and which values
 * NotZeroAttribute accepts. Each test builds the piece it checks directly from a few lines of
 * setup.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Sytadex.Mis.Core.Common.Exceptions;
using Sytadex.Mis.Core.Common.Extensions;
using Sytadex.Mis.Core.Common.Filters;
using Sytadex.Mis.Core.Dto.Attributes;
using Sytadex.Mis.Core.Dto.Enums.Tools;

namespace Sytadex.Nsi.Tests.Libraries;

public class CoreLibraryRuleTests
{
    private record Row(string Name, int Rank);

    [Fact]
    public void ApplySorting_orders_by_first_key_then_by_later_keys_in_their_directions()
    {
        var rows = new[] { new Row("b", 1), new Row("a", 1), new Row("a", 2) }.AsQueryable();

        // Name ascending with ties broken by Rank descending: the two "a" rows come first as rank
        // 2 then rank 1, followed by ("b", 1).
        var ascThenDesc = rows.ApplySorting(
            new SortExpression<Row>(r => r.Name, SortOrder.Asc),
            new SortExpression<Row>(r => r.Rank, SortOrder.Desc)).ToList();
        var desc = rows.ApplySorting(new SortExpression<Row>(r => r.Name, SortOrder.Desc)).ToList();

        Assert.Equal(new[] { ("a", 2), ("a", 1), ("b", 1) }, ascThenDesc.Select(r => (r.Name, r.Rank)));
        Assert.Equal("b", desc[0].Name);
        // ApplySorting with no sort expressions throws ArgumentException.
        Assert.Throws<ArgumentException>(() => rows.ApplySorting());
    }

    /// <summary>
    /// A DomainException keeps its message and its 409 status. A TimeoutException gets a fixed
    /// Russian detail. Any other exception gets no detail at all, so its message "secret" never
    /// reaches the response.
    /// </summary>
    [Theory]
    [InlineData(typeof(DomainException), 409, "конфликт")]
    [InlineData(typeof(TimeoutException), 500, "Время ожидания выполнения операции истекло.")]
    [InlineData(typeof(InvalidOperationException), 500, null)]
    public void ExceptionFilter_turns_exceptions_into_problem_details(Type type, int status, string? detail)
    {
        // AddMvcCore registers the ProblemDetailsFactory that the filter uses to build its
        // response.
        var services = new ServiceCollection().AddLogging().AddMvcCore().Services.BuildServiceProvider();
        var filter = new ExceptionFilter(NullLogger<ExceptionFilter>.Instance, services.GetRequiredService<ProblemDetailsFactory>());
        var http = new DefaultHttpContext { RequestServices = services };
        http.Request.Path = "/refbook/x";
        // The other exception types are built by reflection with the message "secret". A
        // DomainException also carries code 7.
        var exception = type == typeof(DomainException)
            ? new DomainException("конфликт", 409, 7)
            : (Exception)Activator.CreateInstance(type, "secret")!;
        var context = new ExceptionContext(new ActionContext(http, new RouteData(), new ActionDescriptor()), new List<IFilterMetadata>())
        {
            Exception = exception
        };

        filter.OnException(context);

        // The response always has the exception type's name as Title and the request path as
        // Instance. Only a DomainException adds a "code" extension.
        var result = Assert.IsType<ObjectResult>(context.Result);
        var problem = Assert.IsType<ProblemDetails>(result.Value);
        Assert.Equal(status, result.StatusCode);
        Assert.Equal(detail, problem.Detail);
        Assert.Equal(type.Name, problem.Title);
        Assert.Equal("/refbook/x", problem.Instance);
        Assert.Equal(type == typeof(DomainException), problem.Extensions.ContainsKey("code"));
    }

    [Fact]
    public void NotZero_rejects_empty_and_non_positive_values()
    {
        var attribute = new NotZeroAttribute();

        // Whitespace strings, Guid.Empty, zero and negative numbers of either int or long are
        // rejected along with null.
        Assert.False(attribute.IsValid(null));
        Assert.False(attribute.IsValid(" "));
        Assert.False(attribute.IsValid(Guid.Empty));
        Assert.False(attribute.IsValid(0));
        Assert.False(attribute.IsValid(-3L));
        Assert.True(attribute.IsValid(5));
        Assert.True(attribute.IsValid("x"));
        Assert.True(attribute.IsValid(Guid.NewGuid()));
    }
}
