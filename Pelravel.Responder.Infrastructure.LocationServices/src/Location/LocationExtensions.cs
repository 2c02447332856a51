/*
 * Distance between two readings, measured between their coordinates.
 */
namespace Pelravel.Responder.Infrastructure.LocationServices.Location;

public static class LocationExtensions
{
    public static double DistanceInMeters(this ILocation location, ILocation other)
    {
        return location.GeoCoordinate.DistanceInMeters(other.GeoCoordinate);
    }
}
