/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: one step of a route's
 * directions: its kind, text, length in metres, duration and shape.
 */
namespace Esri.ArcGISRuntime.Tasks.NetworkAnalysis;

public class DirectionManeuver
{
    internal DirectionManeuver(DirectionManeuverType maneuverType, string directionText, double length,
        Geometry.Geometry geometry)
    {
        ManeuverType = maneuverType;
        DirectionText = directionText;
        Length = length;
        Geometry = geometry;
    }

    public DirectionManeuverType ManeuverType { get; }

    public string DirectionText { get; }

    public double Length { get; }

    public TimeSpan Duration => TimeSpan.Zero;

    public Geometry.Geometry Geometry { get; }
}

public enum DirectionManeuverType
{
    Unknown,
    Depart,
    Stop,
    Straight,
    BearLeft,
    BearRight,
    TurnLeft,
    TurnRight,
    SharpLeft,
    SharpRight,
    UTurn,
    Ferry,
    Roundabout,
    HighwayMerge,
    HighwayExit,
    HighwayChange,
    ForkLeft,
    ForkRight,
    ForkCenter,
    TripItem,
    EndOfFerry,
    RampLeft,
    RampRight,
    TurnLeftRight,
    TurnRightLeft,
    TurnRightRight,
    TurnLeftLeft,
    PedestrianRamp,
    Elevator,
    Escalator,
    Stairs,
    DoorPassage
}
