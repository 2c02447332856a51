/*
 * Wraps an IRouteTrackingStatus as the payload of IRouteTracker.TrackingStatusChanged events.
 */
using System;

namespace Pelravel.Responder.Core.Mapping.Services.Routing
{
    public class RouteTrackingEventArgs : EventArgs
    {
        public RouteTrackingEventArgs(IRouteTrackingStatus status)
        {
            // Stored as passed, with no null check.
            Status = status;
        }

        public IRouteTrackingStatus Status { get; }
    }
}
