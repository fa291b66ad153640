/*
 * An empty SignalR hub that declares no methods of its own.
 */
using Microsoft.AspNetCore.SignalR;

namespace Sytadex.Nsi.Application.Hub
{
    public class QueueTaskHub() : Microsoft.AspNetCore.SignalR.Hub
    {
    }
}
