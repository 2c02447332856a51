/*
 * The kind of turn or step a route maneuver asks for, one for each kind the routing engine
 * reports.
 */
namespace Pelravel.Responder.Core.Mapping.Services.Routing
{
    public enum RouteDirectionManeuverType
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
}
