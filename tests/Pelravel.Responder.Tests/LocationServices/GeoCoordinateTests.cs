/*
 * Checks GeoCoordinate's text form and distance: ToString output parses back to an equal value,
 * and the great-circle distance for a known pair falls in the expected range.
 */
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Xunit;

namespace Pelravel.Responder.Tests.LocationServices;

public class GeoCoordinateTests
{
    [Fact]
    public void Text_RoundTripsThroughTryParse_AndOnlyCoordinatesParse()
    {
        var coordinate = new GeoCoordinate(-33.8688, 151.2093);

        Assert.True(GeoCoordinate.TryParse(coordinate.ToString(), out var parsed));
        Assert.Equal(coordinate, parsed);
        // A single number, non-numeric parts and a latitude beyond 90 are all rejected.
        Assert.False(GeoCoordinate.TryParse("51.5", out _));
        Assert.False(GeoCoordinate.TryParse("north, west", out _));
        Assert.False(GeoCoordinate.TryParse("91, 0", out _));
    }

    [Fact]
    public void DistanceInMeters_IsTheGreatCircleDistance()
    {
        var london = new GeoCoordinate(51.5074, -0.1278);
        var paris = new GeoCoordinate(48.8566, 2.3522);

        Assert.InRange(london.DistanceInMeters(paris), 343_000, 344_000);
        Assert.Equal(0, london.DistanceInMeters(london));
    }
}
