/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: one position report
 * of a location data source, stamped with the time it was made.
 */
using Esri.ArcGISRuntime.Geometry;

namespace Esri.ArcGISRuntime.Location;

public class Location
{
    public Location(MapPoint? position, double horizontalAccuracy, double velocity, double course, bool isLastKnown)
    {
        Position = position;
        HorizontalAccuracy = horizontalAccuracy;
        Velocity = velocity;
        Course = course;
        IsLastKnown = isLastKnown;
        Timestamp = DateTimeOffset.Now;
    }

    public MapPoint? Position { get; }

    public double HorizontalAccuracy { get; }

    public double Velocity { get; }

    public double Course { get; }

    public bool IsLastKnown { get; }

    public DateTimeOffset? Timestamp { get; }
}
