/*
 * A WGS 84 latitude and longitude in degrees. ToString writes "latitude, longitude" in the
 * invariant culture and TryParse reads the same text back, so form values round-trip.
 * DistanceInMeters is the great-circle (haversine) distance on a sphere of the Earth's mean radius;
 * Move goes that far along a great circle from a bearing in degrees (0 north, 90 east).
 */
using System.Globalization;

namespace Pelravel.Responder.Infrastructure.LocationServices.Location;

public readonly record struct GeoCoordinate(double Latitude, double Longitude)
{
    private const double EarthRadiusMeters = 6371008.8;

    public static GeoCoordinate Default { get; } = new(0, 0);

    public double DistanceInMeters(GeoCoordinate other)
    {
        var latitude1 = ToRadians(Latitude);
        var latitude2 = ToRadians(other.Latitude);
        var sinHalfLatitude = Math.Sin((latitude2 - latitude1) / 2);
        var sinHalfLongitude = Math.Sin(ToRadians(other.Longitude - Longitude) / 2);
        var a = sinHalfLatitude * sinHalfLatitude
                + Math.Cos(latitude1) * Math.Cos(latitude2) * sinHalfLongitude * sinHalfLongitude;
        return 2 * EarthRadiusMeters * Math.Asin(Math.Min(1, Math.Sqrt(a)));
    }

    public GeoCoordinate Move(double distanceMeters, double bearingDegrees)
    {
        var latitude = ToRadians(Latitude);
        var bearing = ToRadians(bearingDegrees);
        var angle = distanceMeters / EarthRadiusMeters;
        var latitude2 = Math.Asin(Math.Sin(latitude) * Math.Cos(angle) + Math.Cos(latitude) * Math.Sin(angle) * Math.Cos(bearing));
        var longitudeChange = Math.Atan2(Math.Sin(bearing) * Math.Sin(angle) * Math.Cos(latitude),
            Math.Cos(angle) - Math.Sin(latitude) * Math.Sin(latitude2));
        return new GeoCoordinate(latitude2 * 180 / Math.PI, (Longitude + longitudeChange * 180 / Math.PI + 540) % 360 - 180);
    }

    public override string ToString()
    {
        return string.Create(CultureInfo.InvariantCulture, $"{Latitude}, {Longitude}");
    }

    public static bool TryParse(string? text, out GeoCoordinate coordinate)
    {
        coordinate = default;
        var parts = text?.Split(',');
        if (parts is not { Length: 2 }
            || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
            || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude)
            || Math.Abs(latitude) > 90 || Math.Abs(longitude) > 180)
        {
            return false;
        }

        coordinate = new GeoCoordinate(latitude, longitude);
        return true;
    }

    private static double ToRadians(double degrees) => degrees * Math.PI / 180;
}
