/*
 * Wraps a solved network-analysis result as the app's route. Initialize takes the first route of
 * the result and derives the maneuvers, the first and last stops and the total length from it
 * once. The geometry and a padded bounding box are read from that route when they are asked for.
 */
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Tasks.NetworkAnalysis;
using Pelravel.Responder.Core.Configuration.Models.Agency.GisData.Routing;
using Pelravel.Responder.Core.Mapping.Services.Internal.Extensions;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Core.Mapping.Util.ArcGis.Extensions;
using Pelravel.Responder.Infrastructure.Util.Factory;
using IRouteManeuver = Pelravel.Responder.Core.Mapping.Services.Routing.IRouteManeuver;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Routing;

public class ArcGisRoute : IParameterized<RouteResult, IRoutingSource>, IRoute, IDisposable
{
	private Envelope? _boundingBoxWithTolerance;

	public void Initialize(RouteResult result, IRoutingSource routingSource)
	{
		RouteResult = result;
		RoutingSource = routingSource;
		Route = result.Routes.FirstOrDefault();
		Maneuvers = Route?.DirectionManeuvers.ToRouteManeuvers();
		Start = Route?.Stops.FirstOrDefault()?.ToRouteStop();
		End = Route?.Stops.LastOrDefault()?.ToRouteStop();
		// A result with no routes leaves Start, End and Maneuvers null and the length at 0.
		LengthInMeters = Route?.TotalLength ?? 0;
	}

	//
	// Public Properties
	//

	public RouteResult? RouteResult { get; private set; }

	/// <summary>
	/// The source that solved the route; the routing service picks the tracker from it.
	/// </summary>
	public IRoutingSource? RoutingSource { get; private set; }

	private Route? Route { get; set; }

	public RouteStop? Start { get; private set; }

	public RouteStop? End { get; private set; }

	public double LengthInMeters { get; private set; }

	public IReadOnlyList<IRouteManeuver>? Maneuvers { get; private  set; }

	public Polyline? RouteGeometry => Route!.RouteGeometry;

	/// <summary>
	/// Computed from the route's extent on first read and then cached; Initialize does not reset
	/// it, so a second Initialize keeps the box from before once it has been read.
	/// </summary>
	public Envelope BoundingBoxWithTolerance => _boundingBoxWithTolerance ??= RouteGeometry!.Extent.Expand(100);

	//
	// Public Methods	
	//

	public void Dispose()
	{
	}
}
