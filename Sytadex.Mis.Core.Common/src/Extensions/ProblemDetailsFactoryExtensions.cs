/*
 * Builds ProblemDetails responses from caught exceptions through the injected factory, using the
 * exception's runtime type name as the title and the request path as the instance; the overloads
 * differ in status and detail text.
 */
using Sytadex.Mis.Core.Common.Exceptions;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Infrastructure;

namespace Sytadex.Mis.Core.Common.Extensions;

/// <summary>
/// Расширения фабрики деталей запроса
/// </summary>
public static class ProblemDetailsFactoryExtensions
{
    public static ProblemDetails CreateFrom(this ProblemDetailsFactory problemDetailsFactory, HttpContext httpContext, DomainException domainException)
    {
        // Status and detail come from the exception itself, so a DomainException built with
        // defaults yields 400 with its message as the detail.
        var problemDetails = problemDetailsFactory.CreateProblemDetails(httpContext, domainException.StatusCode,
            ExceptionTypeName(domainException), null, domainException.Message, HttpContextPath(httpContext));

        // The "code" member is added only when an error code exists, so responses without one omit
        // the field.
        if (domainException.ErrorCode is not null)
            problemDetails.Extensions["code"] = domainException.ErrorCode;

        return problemDetails;
    }

    public static ProblemDetails CreateFrom(this ProblemDetailsFactory problemDetailsFactory, HttpContext httpContext, TimeoutException timeoutException)
    {
        return problemDetailsFactory.CreateProblemDetails(httpContext, StatusCodes.Status500InternalServerError,
            ExceptionTypeName(timeoutException), null, "Время ожидания выполнения операции истекло.", HttpContextPath(httpContext));
    }

    public static ProblemDetails CreateFrom(this ProblemDetailsFactory problemDetailsFactory, HttpContext httpContext, Exception exception)
    {
        // Other exceptions get 500 with a null detail, so the exception message is not handed to
        // the factory.
        return problemDetailsFactory.CreateProblemDetails(httpContext, StatusCodes.Status500InternalServerError,
            ExceptionTypeName(exception), null, null, HttpContextPath(httpContext));
    }

    private static PathString HttpContextPath(HttpContext httpContent)
    {
        return httpContent.Request.Path;
    }

    /// <summary>
    /// GetType gives the runtime type, so an exception passed through the Exception overload
    /// reports its own name, such as "ArgumentNullException".
    /// </summary>
    private static string ExceptionTypeName<TException>(TException exception) where TException : Exception
    {
        return exception.GetType().Name;
    }
}
