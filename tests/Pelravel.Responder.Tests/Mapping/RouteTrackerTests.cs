/*
 * Drives a position through the demo location and checks what the route tracker reports. Each
 * Drive starts a session with one online routing source, sets the position to Start, solves a
 * route to Incident, and creates the tracker. MoveToAsync then sets a new position and waits for
 * the next tracking status that is not a late repeat of the last one. The tests check progress
 * along the route, off-route detection with rerouting, and the end of a simulated drive.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.GisData.Routing;
using Pelravel.Responder.Core.Mapping.Services.Internal.Routing;
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Xunit;
using TrackerType = Pelravel.Responder.Core.Configuration.Models.Agency.GisData.Routing.Tracker;

namespace Pelravel.Responder.Tests.Mapping;

/// <summary>
/// Routing to an incident from the device's position, and tracking the drive along the route. The
/// position is the demo location that the route simulation sets; the routing service solves the
/// stand-in's direct route from it to the incident.
/// </summary>
public class RouteTrackerTests
{
    // About 1.1 km due north along the meridian.
    private static readonly GeoCoordinate Start = new(51.5000, -0.1200);
    /// <summary>
    /// A 0.01° latitude gap at about 111.2 km per degree gives roughly 1112 m, which is why the
    /// route length is checked within 1105 to 1120 m.
    /// </summary>
    private static readonly GeoCoordinate Incident = new(51.5100, -0.1200);

    /// <summary>
    /// An online source that names the engine's tracker hands tracking to the engine; any other
    /// tracks with the program's own.
    /// </summary>
    [Theory]
    [InlineData(TrackerType.Responder, typeof(ResponderRouteTracker))]
    [InlineData(TrackerType.ArcGis, typeof(ArcGisRouteTracker))]
    public async Task TheTracker_ReportsTheProgressAlongTheRoute_AsThePositionMoves(TrackerType tracker, Type type)
    {
        await using var drive = await Drive.StartAsync(tracker);
        Assert.IsType(type, drive.Tracker);
        var route = drive.Tracker.Route;
        Assert.Equal(Incident, route.End.Location);
        Assert.InRange(route.LengthInMeters, 1105, 1120);

        // 51.5050 is exactly halfway between the two latitudes on the same meridian.
        var halfway = await drive.MoveToAsync(new GeoCoordinate(51.5050, -0.1200));
        Assert.True(halfway.IsOnRoute);
        Assert.False(halfway.IsCalculating);
        Assert.Equal(RouteDirectionStatus.NotReached, halfway.DestinationStatus);
        // Precision 1 compares both values rounded to one decimal place, so the remaining distance
        // must be half the route length to within about 0.1 m.
        Assert.Equal(route.LengthInMeters / 2, halfway.RouteProgress.RemainingDistanceMeters, 1);
        Assert.Equal(0, halfway.CurrentManeuverIndex);
        // The reported display position keeps the latitude that was moved to, to six decimal
        // places.
        Assert.Equal(51.5050, halfway.DisplayLocation.Position.Y, 6);

        // 0.002° of latitude remains, about 222 m, which is inside the 215 to 230 m range and
        // close enough for the Approaching status.
        var near = await drive.MoveToAsync(new GeoCoordinate(51.5080, -0.1200));
        Assert.Equal(RouteDirectionStatus.Approaching, near.DestinationStatus);
        Assert.InRange(near.RouteProgress.RemainingDistanceMeters, 215, 230);
    }

    [Theory]
    [InlineData(TrackerType.Responder)]
    [InlineData(TrackerType.ArcGis)]
    public async Task LeavingTheRoute_ReportsOffRoute_AndRoutesAgainFromTheNewPosition(TrackerType tracker)
    {
        await using var drive = await Drive.StartAsync(tracker);
        var firstRoute = drive.Tracker.Route;
        // Continuations run asynchronously so the awaiting test does not resume inside the
        // tracker's event raise.
        var rerouted = new TaskCompletionSource<IRoute>(TaskCreationOptions.RunContinuationsAsynchronously);
        drive.Tracker.TrackingStatusChanged += (_, e) =>
        {
            // Completes on the first on-route status whose Route is a different object from the
            // first route; TrySetResult ignores any later ones.
            if (e.Status.IsOnRoute && drive.Tracker.Route != firstRoute)
                rerouted.TrySetResult(drive.Tracker.Route);
        };

        // 0.01° of longitude at latitude 51.505 is about 690 m east of the route, far enough to
        // count as off route.
        var aside = new GeoCoordinate(51.5050, -0.1100);
        var offRoute = await drive.MoveToAsync(aside);
        Assert.False(offRoute.IsOnRoute);
        Assert.True(offRoute.IsCalculating);

        var newRoute = await MappingTestHost.WithinAsync(rerouted.Task);
        // The new route starts at the off-route position and still ends at the incident.
        Assert.Equal(aside, newRoute.Start.Location);
        Assert.Equal(Incident, newRoute.End.Location);
    }

    [Fact]
    public async Task ASimulatedDrive_StopsAtTheIncident_AndTheMapFollowsTheDeviceAgain()
    {
        await using var drive = await Drive.StartAsync();
        var simulation = drive.Host.Get<IMapRouteSimulationService>();
        var ended = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        // The simulation has ended once IsAvailable turns false.
        simulation.StatusUpdated += (_, _) =>
        {
            if (!simulation.IsAvailable)
                ended.TrySetResult(true);
        };
        // Route simulation must be enabled before StartSimulation is called.
        simulation.IsRouteSimEnabled = true;
        simulation.IterationRate = 1000;

        simulation.StartSimulation(drive.Tracker.Route);

        await MappingTestHost.WithinAsync(ended.Task);
        // Once the simulation stops, the map location is back at Start, the position set through
        // SetLocation before the drive.
        Assert.Equal(Start, drive.Host.Get<IMapLocationService>().LastKnownLocation?.GeoCoordinate);
    }

    /// <summary>
    /// A signed-in session with the demo position at the start, a route solved to the incident and
    /// its tracker.
    /// </summary>
    private sealed class Drive : IAsyncDisposable
    {
        /// <summary>
        /// _next receives the next accepted status; _last is the display position of the last
        /// status returned, or null before the first.
        /// </summary>
        private readonly MappingTestHost _host = new();
        private TaskCompletionSource<IRouteTrackingStatus> _next = New();
        private (double X, double Y)? _last;

        public IRouteTracker Tracker { get; private set; } = null!;

        public MappingTestHost Host => _host;

        public static async Task<Drive> StartAsync(TrackerType tracker = TrackerType.Responder)
        {
            var drive = new Drive();
            // The source is added before the session starts, so session loading already sees the
            // chosen tracker type.
            drive._host.Gis.Routing.Sources.Add(new ArcGisOnlineRoutingSource { Tracker = tracker });
            await drive._host.StartAsync();
            // The position is set before solving, so the route starts at Start.
            await drive.SetPositionAsync(Start);

            var routing = drive._host.Get<IRoutingService>();
            var router = routing.CreateRouter(new RouteStop(Incident) { Name = "Incident 42" });
            var result = await MappingTestHost.WithinAsync(router.SolveAsync(CancellationToken.None));
            // A solve error fails here instead of surfacing later as a missing route.
            Assert.False(result.IsError);

            drive.Tracker = routing.CreateTracker(router);
            // With a null _last, every status is accepted. After a move from halfway, for example,
            // a repeated status still at (-0.12, 51.505) is ignored.
            drive.Tracker.TrackingStatusChanged += (_, e) =>
            {
                // A late status for the position awaited before is not the next one.
                if (At(e.Status) != drive._last || drive._last is null)
                    drive._next.TrySetResult(e.Status);
            };
            // The tracker's first status may come before the handler is on: the position told
            // again brings another.
            await drive.SetPositionAsync(Start);
            // The first accepted status sets the baseline _last that MoveToAsync compares against.
            drive._last = At(await MappingTestHost.WithinAsync(drive._next.Task));
            return drive;
        }

        public async Task<IRouteTrackingStatus> MoveToAsync(GeoCoordinate position)
        {
            // A fresh source is made before the position changes, so a status raised during
            // SetPositionAsync lands in it and not in the one already used.
            _next = New();
            await SetPositionAsync(position);
            var status = await MappingTestHost.WithinAsync(_next.Task);
            _last = At(status);
            return status;
        }

        /// <summary>
        /// Gives null when the status has no display location or position, which never equals a
        /// non-null _last.
        /// </summary>
        private static (double X, double Y)? At(IRouteTrackingStatus status) =>
            status.DisplayLocation?.Position is { } p ? (p.X, p.Y) : null;

        private async Task SetPositionAsync(GeoCoordinate position)
        {
            var location = _host.Get<IMapLocationService>();
            var moved = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            // Only an update for exactly the requested coordinate completes the wait, so earlier
            // updates still in flight are ignored.
            void OnMoved(object? sender, ILocation? e)
            {
                if (e?.GeoCoordinate == position)
                    moved.TrySetResult(true);
            }

            // The handler is subscribed before SetLocation so the update it raises cannot be
            // missed.
            location.LocationUpdated += OnMoved;
            _host.Get<IMapRouteSimulationService>().SetLocation(position);
            await MappingTestHost.WithinAsync(moved.Task);
            location.LocationUpdated -= OnMoved;
        }

        private static TaskCompletionSource<IRouteTrackingStatus> New() => new(TaskCreationOptions.RunContinuationsAsynchronously);

        public async ValueTask DisposeAsync()
        {
            // The tracker is disposed before the host, while the services it uses still exist.
            Tracker?.Dispose();
            await _host.DisposeAsync();
        }
    }
}
