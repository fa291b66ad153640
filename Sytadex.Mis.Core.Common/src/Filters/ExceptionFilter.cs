/*
 * Turns any exception escaping an MVC action into a ProblemDetails response: the exception type
 * picks the factory overload and the log level, and the built details replace the action result
 * with their own status.
 */
using Sytadex.Mis.Core.Common.Exceptions;
using Sytadex.Mis.Core.Common.Extensions;
using Sytadex.Mis.Core.Common.Extensions.Logger;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.Extensions.Logging;

namespace Sytadex.Mis.Core.Common.Filters;

/// <summary>
/// Фильтр для обработки исключений
/// </summary>
public class ExceptionFilter : IExceptionFilter
{
    private readonly ILogger<ExceptionFilter> _logger;
    private readonly ProblemDetailsFactory _problemDetailsFactory;

    /// <inheritdoc cref="ExceptionFilter"/>
    public ExceptionFilter(ILogger<ExceptionFilter> logger, ProblemDetailsFactory problemDetailsFactory)
    {
        _logger = logger;
        _problemDetailsFactory = problemDetailsFactory;
    }

    /// <inheritdoc />
    public void OnException(ExceptionContext context)
    {
        var exception = context.Exception;

        ProblemDetails problemDetails;

        // Domain exceptions are expected failures and log as warnings; timeouts and all other
        // exceptions log as errors, each with the exception attached so the stack trace reaches
        // the log.
        switch (exception)
        {
            case DomainException domainException:
                // The typed pattern variable selects the DomainException overload, which is what
                // carries its status and error code into the response.
                problemDetails = _problemDetailsFactory.CreateFrom(context.HttpContext, domainException);
                _logger.LogWarningMessage(domainException.Message, domainException);
                break;
            case TimeoutException timeoutException:
                problemDetails = _problemDetailsFactory.CreateFrom(context.HttpContext, timeoutException);
                _logger.LogErrorMessage(timeoutException.Message, timeoutException);
                break;
            default:
                problemDetails = _problemDetailsFactory.CreateFrom(context.HttpContext, exception);
                _logger.LogErrorMessage(exception.Message, exception);
                break;
        }

        // Setting Result lets MVC treat the exception as handled and write this body, and
        // DeclaredType makes formatters serialize it as ProblemDetails.
        context.Result = new ObjectResult(problemDetails)
        {
            StatusCode = problemDetails.Status,
            DeclaredType = typeof(ProblemDetails)
        };
    }
}
