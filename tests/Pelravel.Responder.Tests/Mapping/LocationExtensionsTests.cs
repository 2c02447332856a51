/*
 * Checks the conversions in both directions between the app's coordinates and location readings
 * and ArcGIS map points and locations, including null input and readings with figures left out.
 */
using Esri.ArcGISRuntime.Geometry;
using Pelravel.Responder.Core.Mapping.Util.ArcGis.Extensions;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Xunit;

namespace Pelravel.Responder.Tests.Mapping;

public class LocationExtensionsTests
{
    private static readonly GeoCoordinate s_sydney = new(-33.8688, 151.2093);

    [Fact]
    public void Coordinates_BecomeWgs84MapPoints_AndComeBackFromAnyProjection()
    {
        var mapPoint = s_sydney.ToMapPoint();

        // A map point holds longitude as X and latitude as Y, the reverse of the coordinate's
        // constructor order.
        Assert.Equal((151.2093, -33.8688), (mapPoint.X, mapPoint.Y));
        Assert.Equal(SpatialReferences.Wgs84, mapPoint.SpatialReference);
        Assert.Equal(s_sydney, mapPoint.ToGeoCoordinate());

        // Web Mercator coordinates are expected to convert back to the same latitude and longitude
        // within nine decimal places.
        var webMercator = (MapPoint)GeometryEngine.Project(mapPoint, SpatialReferences.WebMercator);
        var back = webMercator.ToGeoCoordinate();
        Assert.Equal(s_sydney.Latitude, back.Latitude, 9);
        Assert.Equal(s_sydney.Longitude, back.Longitude, 9);

        // A point in no known system is read as it stands.
        Assert.Equal(new GeoCoordinate(2, 1), new MapPoint(1, 2).ToGeoCoordinate());
        // A null coordinate gives a null map point rather than throwing.
        Assert.Null(((GeoCoordinate?)null).ToMapPoint());
    }

    [Fact]
    public void Readings_RoundTripThroughMapLocations_WithMissingFiguresFilled()
    {
        var reading = new GeoLocation
        {
            GeoCoordinate = s_sydney,
            Speed = 12.5f,
            Direction = 270,
            HorizontalAccuracy = 8,
            IsLastKnown = true,
        };

        var mapLocation = reading.ToLocation()!;
        var back = mapLocation.ToGeoLocation();

        Assert.Equal(s_sydney, back.GeoCoordinate);
        Assert.Equal((12.5f, 270f, 8f, true), (back.Speed, back.Direction, back.HorizontalAccuracy, back.IsLastKnown));
        // The round trip is expected to mark the reading's source as Ugc.
        Assert.Equal(PositionSource.Ugc, back.Source);
        // An accuracy override replaces the map location's own accuracy of 8.
        Assert.Equal(3f, mapLocation.ToGeoLocation(horizontalAccuracyOverride: 3).HorizontalAccuracy);

        // No accuracy becomes NaN and no speed or heading becomes zero.
        var bare = new GeoLocation { GeoCoordinate = s_sydney }.ToLocation()!;
        Assert.True(double.IsNaN(bare.HorizontalAccuracy));
        Assert.Equal((0d, 0d), (bare.Velocity, bare.Course));
        // A null reading converts to null.
        Assert.Null(((ILocation?)null).ToLocation());
    }
}
