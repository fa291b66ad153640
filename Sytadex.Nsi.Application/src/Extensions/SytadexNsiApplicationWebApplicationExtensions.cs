/*
 * Startup hook that registers the MIS refbook endpoints, then maps QueueTaskHub at "/queueTaskHub"
 * and returns the same application for chaining.
 */
using Sytadex.Nsi.Application.Hub;
using Microsoft.AspNetCore.Builder;

namespace Sytadex.Nsi.Application.Extensions;

public static class SytadexNsiApplicationWebApplicationExtensions
{
    public static WebApplication SytadexNsiApplicationInit(this WebApplication application)
    {
        application.InitMisRefbookEndpoint();
        application.MapHub<QueueTaskHub>("/queueTaskHub");
        return application;
    }
}
