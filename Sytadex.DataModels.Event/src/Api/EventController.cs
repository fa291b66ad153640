using System;
#pragma warning disable 1591


using Microsoft.AspNetCore.Mvc;
using Sytadex.DataModels.Event.Model;

namespace Sytadex.DataModels.Event.Api
{
    /// <summary>
    /// ApiController returns a 400 on model binding failures before the action runs. The leading
    /// slash makes the route absolute, ignoring any controller-level prefix. MVC does not discover
    /// abstract controllers, so a concrete subclass must exist.
    /// </summary>
    [ApiController]
    public abstract class EventController : ControllerBase
    { 
        /// <summary>
        /// My models Test MVP - Success
        /// </summary>
        /// <param name="eventName">The event name of the event to retry.</param>
        /// <param name="modelVersionNumber">Version number of the data model. Dot separator</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <response code="200">Event queued to be resent. The returned value is the topic name.</response>
        /// <response code="400">Bad request, one of the parameters are missing or incorrept</response>
        /// <response code="401">Unauthorized, valid admin scope token is missing</response>
        /// <response code="403">Forbidden, event is not found or is not related to the data model</response>
        /// <response code="500">Error in the service</response>
        [HttpPost("/retry-event/{eventName}")]
        public abstract System.Threading.Tasks.Task<ActionResult<RetryEventResponse>> RetryEventEventNamePostAsync([FromRoute]string eventName, [FromQuery]string modelVersionNumber, System.Threading.CancellationToken cancellationToken = default);
    }
}
