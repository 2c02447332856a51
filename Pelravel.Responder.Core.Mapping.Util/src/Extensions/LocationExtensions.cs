using Esri.ArcGISRuntime.Geometry;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using ArcGisLocation = Esri.ArcGISRuntime.Location.Location;

namespace Pelravel.Responder.Core.Mapping.Util.ArcGis.Extensions;

/// <summary>
/// Location related extensions.
/// </summary>
public static class LocationExtensions
{
    /// <summary>
    /// Converts the <see cref="ILocation"/> to an <see cref="ArcGisLocation"/>.
    /// </summary>
    /// <param name="location">The location to convert.</param>
    /// <returns>An <see cref="ArcGisLocation"/>; otherwise null.</returns>
    public static ArcGisLocation? ToLocation(this ILocation? location)
    {
        return location == null
            ? null
            : new ArcGisLocation(
                location.GeoCoordinate.ToMapPoint(),
                location.HorizontalAccuracy.ToValidOrNan(),
                location.Speed.GetValueOrDefault(),
                location.Direction.GetValueOrDefault(),
                location.IsLastKnown);
    }

    /// <summary>
    /// Converts the <see cref="ArcGisLocation"/> to an <see cref="GeoLocation"/>.
    /// </summary>
    /// <remarks> Optionally overrides the horizontal accuracy, if set. </remarks>
    /// <param name="location">The <see cref="ArcGisLocation"/> location to convert.</param>
    /// <param name="horizontalAccuracyOverride">An optional override for the horizontal accuracy</param>
    public static GeoLocation ToGeoLocation(this ArcGisLocation location, float? horizontalAccuracyOverride = default) => new()
    {
        CaptureTime = location.Timestamp ?? DateTimeOffset.Now,
        GeoCoordinate =
            new GeoCoordinate(
                location.Position.Y,
                location.Position.X),
        Source = PositionSource.Ugc,
        Direction = (float)location.Course,
        HorizontalAccuracy = horizontalAccuracyOverride ?? (float)location.HorizontalAccuracy,
        HorizontalConfidence = 100f,
        Speed = (float)location.Velocity,
        IsLastKnown = location.IsLastKnown
    };

    /// <summary>
    /// Converts the nullable <see cref="GeoCoordinate"/> to <see cref="MapPoint"/>.
    /// </summary>
    /// <param name="geoCoordinate">The geo coordinate to convert.</param>
    /// <returns>A <see cref="MapPoint"/>; otherwise null.</returns>
    public static MapPoint? ToMapPoint(this GeoCoordinate? geoCoordinate) =>
        geoCoordinate == null ? null : ToMapPoint(geoCoordinate.Value);

    /// <summary>
    /// Converts the <see cref="GeoCoordinate"/> to <see cref="MapPoint"/>.
    /// </summary>
    /// <param name="geoCoordinate">The geo coordinate to convert.</param>
    /// <returns>A <see cref="MapPoint"/>.</returns>
    public static MapPoint ToMapPoint(this GeoCoordinate geoCoordinate) =>
        new(
            geoCoordinate.Longitude,
            geoCoordinate.Latitude,
            SpatialReferences.Wgs84);

    /// <summary>
    /// Converts the <see cref="Geometry"/> to a <see cref="MapPoint"/>.
    /// </summary>
    /// <param name="geometry">The <see cref="Geometry"/> to convert.</param>
    /// <returns>A <see cref="MapPoint"/>; otherwise null.</returns>
    public static MapPoint? ToMapPoint(this Geometry geometry)
    {
        return geometry as MapPoint;
    }

    /// <summary>
    /// Converts the <see cref="MapPoint"/> to a <see cref="GeoCoordinate"/>.
    /// </summary>
    /// <param name="mapPoint">The <see cref="MapPoint"/> to convert.</param>
    /// <returns>A <see cref="GeoCoordinate"/>; otherwise <see cref="GeoCoordinate.Default"/>.</returns>
    public static GeoCoordinate ToGeoCoordinate(this MapPoint mapPoint)
    {
        var projectedMapPoint = ConvertToProjectedMapPoint(mapPoint);

        return projectedMapPoint == null
            ? GeoCoordinate.Default
            : new GeoCoordinate(projectedMapPoint.Y, projectedMapPoint.X);
    }

    /// <summary>
    /// Converts the <see cref="MapPoint"/> to a projected <see cref="MapPoint"/>
    /// </summary>
    /// <param name="mapPoint">The <see cref="MapPoint"/> to convert.</param>
    /// <returns>A new projected <see cref="MapPoint"/>; otherwise the original <see cref="MapPoint"/></returns>
    public static MapPoint? ConvertToProjectedMapPoint(this MapPoint? mapPoint)
    {
        // Convert to WGS 84 (Spatial Reference/CS) from 3857 (Projected CS)
        if (mapPoint is not { IsEmpty: false, SpatialReference: not null })
            return mapPoint;
        return GeometryEngine.Project(mapPoint, SpatialReferences.Wgs84) as MapPoint ?? mapPoint;
    }
}
