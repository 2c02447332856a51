/*
 * Wraps an ArcGIS DirectionManeuver together with its index in the route and a caller-supplied
 * length, exposing it through IRouteManeuver. Type, duration, text and length are read from the
 * wrapped maneuver on each access, with the maneuver type converted to the project's enum.
 * Geometry is the maneuver's polyline, or null if it is another shape.
 */
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Tasks.NetworkAnalysis;
using Pelravel.Responder.Core.Mapping.Services.Internal.Extensions;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Core.Mapping.Util.ArcGis.Extensions;
using IRouteManeuver = Pelravel.Responder.Core.Mapping.Services.Routing.IRouteManeuver;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Routing;

public class RouteManeuver : IRouteManeuver
{
	/// <summary>
	/// Filled on first read of BoundingBoxWithTolerance and reused afterwards.
	/// </summary>
	private Envelope? _boundingBoxWithTolerance;

	//
	// Constructors
	//

	/// <summary>
	/// Constructor
	/// </summary>
	public RouteManeuver(DirectionManeuver directionManeuver, int index, double directionManeuverLength)
	{
		DirectionManeuver = directionManeuver;
		Index = index;
		// Stored as given; it is separate from LengthInMeters, which comes from the wrapped
		// maneuver.
		LengthInMetersToManeuver = directionManeuverLength;
	}

	//
	// Public Properties
	// 

	public DirectionManeuver DirectionManeuver { get; }

	public int Index { get; }

	public RouteDirectionManeuverType ManeuverType => DirectionManeuver.ManeuverType.ToRouteDirectionManeuverType();

	public TimeSpan Duration => DirectionManeuver.Duration;

	public Polyline? Geometry => DirectionManeuver.Geometry as Polyline;

	/// <summary>
	/// Expands the geometry extent with Expand(100) and caches the result. It throws if Geometry is
	/// null.
	/// </summary>
	public Envelope BoundingBoxWithTolerance => _boundingBoxWithTolerance ??= Geometry!.Extent.Expand(100);

	public double LengthInMeters => DirectionManeuver.Length;

	public double LengthInMetersToManeuver { get; }

	/// <summary>
	/// True only for Stop maneuvers.
	/// </summary>
	public bool IsDestination => DirectionManeuver.ManeuverType == DirectionManeuverType.Stop;

	public string? DirectionText => DirectionManeuver.DirectionText;

}
