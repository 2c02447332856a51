/*
 * Adapts the ArcGIS Runtime RouteTracker to the BaseRouteTracker flow. When the base starts a
 * route, a native tracker is built from the ArcGisRoute's RouteResult and subscribed to. Each
 * location the base forwards is passed into that tracker. Each native status change is converted
 * into a RouteTrackingStatus and handed back through OnTrackingStatusChange. Stopping or disposing
 * unsubscribes and drops the tracker, so later locations are ignored until the next route starts.
 */
using System.Diagnostics.CodeAnalysis;
using Esri.ArcGISRuntime.Location;
using Esri.ArcGISRuntime.Navigation;
using Pelravel.Responder.Core.Mapping.Services.Internal.Location;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Core.Mapping.Util.ArcGis.Extensions;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Routing;

#pragma warning disable CS8765 // Nullability of types of parameter doesn't match overridden member (possibly because of nullability attributes).

public class ArcGisRouteTracker : BaseRouteTracker
{
    /// <summary>
    /// Null before the first route starts and after stop or dispose; location updates are skipped
    /// while it is null.
    /// </summary>
    private RouteTracker? _tracker;

    public ArcGisRouteTracker(
        [NotNull] ILocationQueuerService locationQueuerService)
        : base(locationQueuerService)
    {
    }
   
    //
    // Protected Methods
    //

    protected override void OnStartTrackingRoute(IRoute route)
    {
        // The base starts the location queuer only after this returns, so the tracker and its
        // subscription exist before the first location arrives.
        _tracker = CreateRouteTracker(route);
        _tracker.TrackingStatusChanged += TrackingStatusUpdated;
    }

    private RouteTracker CreateRouteTracker(IRoute route)
    {
        if (route is ArcGisRoute arcgisRoute)
        {
            // Tracks the first route (index 0) of the result.
            return new RouteTracker(arcgisRoute.RouteResult, routeIndex: 0, skipCoordinateValidation: true);
        }

        // Any other IRoute implementation fails here, so this tracker works only with routers that
        // produce ArcGisRoute.
        throw new ArgumentException("ArcGisRouteTracker can only track ArcGisRoute", nameof(route));
    }

    protected override void StopTrackingRoute()
    {
        // The base stops the queuer first, so no new locations arrive while the tracker is being
        // detached.
        base.StopTrackingRoute();

        if (_tracker != null)
        {
            _tracker.TrackingStatusChanged -= TrackingStatusUpdated;
        }

        _tracker = null;
    }

    //
    // Private Methods
    //

    public override async Task OnArcGisLocationUpdatedAsync(Esri.ArcGISRuntime.Location.Location location, CancellationToken cancellationToken)
    {
        if (_tracker != null)
        {
            // Status changes raised by the native tracker come back through TrackingStatusUpdated.
            await _tracker.TrackLocationAsync(location, cancellationToken);
        }
    }

    private void TrackingStatusUpdated(object? sender, RouteTrackerTrackingStatusChangedEventArgs e)
    {
        TrackingStatus trackingStatus = e.TrackingStatus;

        // IsCalculating is true only when the native tracker reports off route and
        // ShouldCalculateRoute finds the current location more than 10 m from the last on-route
        // one. For example, off route and 12 m away gives true, which makes the base request a new
        // solve.
        RouteTrackingStatus status = new()
        {
            DestinationStatus = trackingStatus.DestinationStatus.ToRouteDirectionStatus(),
            CurrentManeuverIndex = trackingStatus.CurrentManeuverIndex,
            DisplayLocation = trackingStatus.DisplayLocation,
            RouteProgress = CreateProgress(trackingStatus.RouteProgress),
            ManeuverProgress = CreateProgress(trackingStatus.ManeuverProgress),
            IsOnRoute = trackingStatus.IsOnRoute,
            IsCalculating = !trackingStatus.IsOnRoute && ShouldCalculateRoute()
        };

        OnTrackingStatusChange(status);
    }

    /// <summary>
    /// Copies the two geometries and the remaining distance value as reported by the native
    /// progress.
    /// </summary>
    private static IRouteTrackingProgress CreateProgress(TrackingProgress trackingProgress)
    {
        return new RouteTrackingProgress()
        {
            RemainingGeometry = trackingProgress.RemainingGeometry,
            TraversedGeometry = trackingProgress.TraversedGeometry,
            RemainingDistanceMeters = trackingProgress.RemainingDistance.Distance
        };
    }

    public override void Dispose()
    {
        // Unsubscribes before base.Dispose, which detaches the router handler and disposes the
        // queuer.
        if (_tracker != null)
        {
            _tracker.TrackingStatusChanged -= TrackingStatusUpdated;
            _tracker = null;
        }
        base.Dispose();
    }
}
