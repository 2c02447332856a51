using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Tasks.NetworkAnalysis;
using Pelravel.Responder.Core.Mapping.Services.Internal.Extensions;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Core.Mapping.Util.ArcGis.Extensions;
using Pelravel.Responder.Infrastructure.Util.Factory;
using IRouteManeuver = Pelravel.Responder.Core.Mapping.Services.Routing.IRouteManeuver;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Routing;

public class ArcGisRoute : IParameterized<RouteResult>, IRoute, IDisposable
{
	private Envelope? _boundingBoxWithTolerance;

	public void Initialize(RouteResult result)
	{
		RouteResult = result;
		Route = result.Routes.FirstOrDefault();
		Maneuvers = Route?.DirectionManeuvers.ToRouteManeuvers();
		Start = Route?.Stops.FirstOrDefault()?.ToRouteStop();
		End = Route?.Stops.LastOrDefault()?.ToRouteStop();
		LengthInMeters = Route?.TotalLength ?? 0;
	}

	//
	// Public Properties
	//

	public RouteResult? RouteResult { get; private set; }

	private Route? Route { get; set; }

	public RouteStop? Start { get; private set; }

	public RouteStop? End { get; private set; }

	public double LengthInMeters { get; private set; }

	public IReadOnlyList<IRouteManeuver>? Maneuvers { get; private  set; }

	public Polyline? RouteGeometry => Route!.RouteGeometry;

	public Envelope BoundingBoxWithTolerance => _boundingBoxWithTolerance ??= RouteGeometry!.Extent.Expand(100);

	//
	// Public Methods	
	//

	public void Dispose()
	{
	}
}
