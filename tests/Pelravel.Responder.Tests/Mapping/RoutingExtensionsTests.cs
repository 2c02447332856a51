/*
 * Checks the routing extension conversions: a RouteStop converted to an engine Stop and back keeps
 * its location, name, bearing and tolerance, and a null Stop converts to null. A location becomes
 * a start stop facing its direction with the fixed tolerance; with no direction the bearing is
 * NaN, and a null location still gives a stop, with a null location.
 */
using Esri.ArcGISRuntime.Tasks.NetworkAnalysis;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Core.Mapping.Util.ArcGis.Extensions;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Xunit;

namespace Pelravel.Responder.Tests.Mapping;

public class RoutingExtensionsTests
{
    [Fact]
    public void RouteStops_RoundTripThroughEngineStops()
    {
        var destination = new RouteStop(new GeoCoordinate(51.5074, -0.1278))
        {
            Name = "Incident 42",
            Bearing = 320,
            BearingTolerance = 30,
        };

        var back = destination.ToStop().ToRouteStop()!;

        Assert.Equal(destination.Location, back.Location);
        Assert.Equal(("Incident 42", 320d, 30d), (back.Name, back.Bearing, back.BearingTolerance));
        // A null engine Stop converts to a null RouteStop rather than throwing.
        Assert.Null(((Stop?)null).ToRouteStop());
    }

    [Fact]
    public void TheCurrentPosition_StartsARouteOnItsHeading()
    {
        var heading = new GeoLocation { GeoCoordinate = new GeoCoordinate(1, 2), Direction = 90 }.ToRouteStop();
        Assert.Equal((new GeoCoordinate(1, 2), 90d, RoutingExtensions.BearingToleranceDegrees),
            (heading.Location, heading.Bearing, heading.BearingTolerance));

        // A location with no Direction gives a NaN bearing, not 0.
        Assert.True(double.IsNaN(new GeoLocation { GeoCoordinate = new GeoCoordinate(1, 2) }.ToRouteStop().Bearing));
        // A null location still yields a RouteStop, whose Location is null.
        Assert.Null(((ILocation?)null).ToRouteStop().Location);
    }
}
