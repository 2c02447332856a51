using Esri.ArcGISRuntime.Navigation;
using Esri.ArcGISRuntime.Tasks.NetworkAnalysis;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Mapping.Util.ArcGis.Extensions;

/// <summary>
/// Routing extensions
/// </summary>
public static class RoutingExtensions
{
    public const double BearingToleranceDegrees = 150.0;

    /// <summary>
    /// Converts the <see cref="ILocation"/> to a <see cref="RouteStop"/> object.
    /// </summary>
    /// <remarks> Bearing properties are nonstandard, so conversion is potentially destructive. </remarks>
    /// <param name="location">The <see cref="ILocation"/> to convert.</param>
    /// <returns>The converted <see cref="RouteStop"/></returns>
    public static RouteStop ToRouteStop(this ILocation? location)
    {
        var currentRouteDirection = ConvertToValidBearing(location?.Direction);
        return new RouteStop(location?.GeoCoordinate)
        {
            Bearing = currentRouteDirection,
            BearingTolerance = BearingToleranceDegrees,
        };
    }

    /// <summary>
    /// Converts the <see cref="Stop"/> to a <see cref="RouteStop"/> object.
    /// </summary>
    /// <param name="stop">The <see cref="Stop"/> to convert.</param>
    /// <returns>The converted <see cref="RouteStop"/>; otherwise null.</returns>
    public static RouteStop? ToRouteStop(this Stop? stop)
    {
        return stop == null
            ? null
            : new RouteStop(stop.Geometry.ToGeoCoordinate())
            {
                Name = stop.Name,
                Bearing = stop.CurrentBearing,
                BearingTolerance = stop.CurrentBearingTolerance,
            };
    }

    /// <summary>
    /// Converts the <see cref="RouteStop"/> to a <see cref="Stop"/> object.
    /// </summary>
    /// <param name="routeStop">The <see cref="RouteStop"/> to convert.</param>
    /// <returns>The converted <see cref="Stop"/></returns>
    public static Stop ToStop(this RouteStop routeStop)
    {
        return new Stop(routeStop.Location.ToMapPoint())
        {
            Name = routeStop.Name,
            CurrentBearing = routeStop.Bearing,
            CurrentBearingTolerance = routeStop.BearingTolerance,
        };
    }

    private static double ConvertToValidBearing(float? direction)
    {
        return direction.ToValidOrNan();
    }

    /// <summary>
    /// Converts a <see cref="DestinationStatus"/> to <see cref="RouteDirectionStatus"/>
    /// </summary>
    /// <param name="status">The <see cref="DestinationStatus"/> to convert.</param>
    /// <returns> The converted <see cref="RouteDirectionStatus"/>.</returns>
    /// <exception cref="ArgumentOutOfRangeException">An argument passed was out of expected range.</exception>
    public static RouteDirectionStatus ToRouteDirectionStatus(this DestinationStatus status)
    {
        return status switch
        {
            DestinationStatus.Approaching => RouteDirectionStatus.Approaching,
            DestinationStatus.NotReached => RouteDirectionStatus.NotReached,
            DestinationStatus.Reached => RouteDirectionStatus.Reached,
            _ => throw new ArgumentOutOfRangeException(nameof(status), status, null),
        };
    }

    /// <summary>
    /// Converts a <see cref="DirectionManeuverType"/> to <see cref="RouteDirectionManeuverType"/>
    /// </summary>
    /// <param name="type">The <see cref="DirectionManeuverType"/> to convert.</param>
    /// <returns> The converted <see cref="RouteDirectionManeuverType"/>.</returns>
    /// <exception cref="ArgumentOutOfRangeException">An argument passed was out of expected range.</exception>
    public static RouteDirectionManeuverType ToRouteDirectionManeuverType(this DirectionManeuverType type)
    {
        return type switch
        {
            DirectionManeuverType.Unknown => RouteDirectionManeuverType.Unknown,
            DirectionManeuverType.Depart => RouteDirectionManeuverType.Depart,
            DirectionManeuverType.Stop => RouteDirectionManeuverType.Stop,
            DirectionManeuverType.Straight => RouteDirectionManeuverType.Straight,
            DirectionManeuverType.BearLeft => RouteDirectionManeuverType.BearLeft,
            DirectionManeuverType.BearRight => RouteDirectionManeuverType.BearRight,
            DirectionManeuverType.TurnLeft => RouteDirectionManeuverType.TurnLeft,
            DirectionManeuverType.TurnRight => RouteDirectionManeuverType.TurnRight,
            DirectionManeuverType.SharpLeft => RouteDirectionManeuverType.SharpLeft,
            DirectionManeuverType.SharpRight => RouteDirectionManeuverType.SharpRight,
            DirectionManeuverType.UTurn => RouteDirectionManeuverType.UTurn,
            DirectionManeuverType.Ferry => RouteDirectionManeuverType.Ferry,
            DirectionManeuverType.Roundabout => RouteDirectionManeuverType.Roundabout,
            DirectionManeuverType.HighwayMerge => RouteDirectionManeuverType.HighwayMerge,
            DirectionManeuverType.HighwayExit => RouteDirectionManeuverType.HighwayExit,
            DirectionManeuverType.HighwayChange => RouteDirectionManeuverType.HighwayChange,
            DirectionManeuverType.ForkLeft => RouteDirectionManeuverType.ForkLeft,
            DirectionManeuverType.ForkRight => RouteDirectionManeuverType.ForkRight,
            DirectionManeuverType.ForkCenter => RouteDirectionManeuverType.ForkCenter,
            DirectionManeuverType.TripItem => RouteDirectionManeuverType.TripItem,
            DirectionManeuverType.EndOfFerry => RouteDirectionManeuverType.EndOfFerry,
            DirectionManeuverType.RampLeft => RouteDirectionManeuverType.RampLeft,
            DirectionManeuverType.RampRight => RouteDirectionManeuverType.RampRight,
            DirectionManeuverType.TurnLeftRight => RouteDirectionManeuverType.TurnLeftRight,
            DirectionManeuverType.TurnRightLeft => RouteDirectionManeuverType.TurnRightLeft,
            DirectionManeuverType.TurnRightRight => RouteDirectionManeuverType.TurnRightRight,
            DirectionManeuverType.TurnLeftLeft => RouteDirectionManeuverType.TurnLeftLeft,
            DirectionManeuverType.PedestrianRamp => RouteDirectionManeuverType.PedestrianRamp,
            DirectionManeuverType.Elevator => RouteDirectionManeuverType.Elevator,
            DirectionManeuverType.Escalator => RouteDirectionManeuverType.Escalator,
            DirectionManeuverType.Stairs => RouteDirectionManeuverType.Stairs,
            DirectionManeuverType.DoorPassage => RouteDirectionManeuverType.DoorPassage,
            _ => throw new ArgumentOutOfRangeException(nameof(type), type, null),
        };
    }
}
