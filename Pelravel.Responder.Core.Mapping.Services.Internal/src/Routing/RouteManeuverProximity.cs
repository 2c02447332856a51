/*
 * Pairs a route maneuver with a nearest-coordinate result; both are optional and init-only.
 */
using Esri.ArcGISRuntime.Geometry;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Routing;

public class RouteManeuverProximity
{
	public RouteManeuver? Maneuver { get; init; }
	public ProximityResult? Proximity { get; init; }
}
