using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Location;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.Services.Internal.Extensions;
using Pelravel.Responder.Core.Mapping.Services.Internal.Location;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Core.Mapping.Util.ArcGis.Extensions;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Routing;

public class ResponderRouteTracker : BaseRouteTracker
{
	//
	// Members
	//

	private readonly ILogger<ResponderRouteTracker> _logger;

	private RouteTrackingStatus _previousState;
	private bool _isTracking;

	public ResponderRouteTracker(ILogger<ResponderRouteTracker> logger, ILocationQueuerService locationQueuerService)
		: base(locationQueuerService)
	{
		_logger = logger;
		_previousState = new RouteTrackingStatus
		{
			IsOnRoute = true,
			IsCalculating = false,
			ManeuverProgress = RouteTrackingProgress.Empty,
			RouteProgress = RouteTrackingProgress.Empty,
		};
	}

	protected RouteTrackingStatus PreviousState
	{
		get
		{
			lock (_lock)
			{
				return _previousState;
			}
		}
		private set
		{
			lock (_lock)
			{
				_previousState = value;
			}
		}
	}

	//
	// Protected Methods
	//

	protected override void OnStartTrackingRoute(IRoute route)
	{
		PreviousState = new RouteTrackingStatus
		{
			IsOnRoute = true,
			IsCalculating = false,
			ManeuverProgress = RouteTrackingProgress.Empty,
			RouteProgress = new RouteTrackingProgress
			{
				RemainingGeometry = route.RouteGeometry,
				TraversedGeometry = RouteExtensions.EmptyLine,
			},
		};

		_isTracking = true;
	}

	protected override void StopTrackingRoute()
	{
		base.StopTrackingRoute();

		_isTracking = false;
	}

	//
	// Private Methods
	// 

	public override Task OnArcGisLocationUpdatedAsync(Esri.ArcGISRuntime.Location.Location location, CancellationToken cancellationToken)
	{
		TrackLocation(location);
		return Task.CompletedTask;
	}

	private void TrackLocation(Esri.ArcGISRuntime.Location.Location location)
	{
		try
		{
			IRoute? route = Route;

			if (route == null || !_isTracking)
			{
				return;
			}

			RouteTrackingStatus prevState = PreviousState;

			// Only do the heavy maneuver searching if we are within the bounds
			// of the route.

			RouteManeuverProximity? closestManeuver = null;
			
			if (GeometryEngine.Contains(route.BoundingBoxWithTolerance, location.Position))
			{
				// Find the closest maneuver for the current location.
				closestManeuver = route.Maneuvers.FindManeuverProximity(location);
			}

			// If we didn't find a manuever, then just update the display location
			// and return because we are off the route.

			RouteTrackingStatus status = closestManeuver != null
				? CreateStateOnRoute(route, location, closestManeuver)
				: CreateStateOffRoute(location, prevState);

			PreviousState = status;

			OnTrackingStatusChange(status);
		}
		catch (Exception ex)
		{
			_logger.LogError(ex, "Error tracking route");
		}
	}

	private RouteTrackingStatus CreateStateOnRoute(IRoute route, Esri.ArcGISRuntime.Location.Location location, RouteManeuverProximity closestManeuver)
	{
		MapPoint snappedPoint = closestManeuver.Proximity.Coordinate;
		MapPoint destinationPoint = route.End!.Location.ToMapPoint();
		int currentManeuverIndex = closestManeuver.Maneuver.Index;
		double course = closestManeuver.GetCourse();

		// Create the return object.
		return new RouteTrackingStatus
		{
			DestinationStatus = closestManeuver.Maneuver.DetermineStatus(snappedPoint, destinationPoint),
			CurrentManeuverIndex = currentManeuverIndex,
			DisplayLocation = CreateDisplayLocation(snappedPoint, location, course),
			RouteProgress = CreateRouteProgress(snappedPoint, route),
			ManeuverProgress = CreateManeuverProgress(snappedPoint, closestManeuver),
			IsOnRoute = true,
			IsCalculating = false,
		};
	}

	private RouteTrackingStatus CreateStateOffRoute(Esri.ArcGISRuntime.Location.Location location, RouteTrackingStatus? prevState)
	{
		// If we have a previous state show the current location 
		// otherwise, just show an empty route.

		if (prevState != null)
		{
			return new RouteTrackingStatus
			{
				DisplayLocation = location,
				DestinationStatus = prevState.DestinationStatus,
				CurrentManeuverIndex = prevState.CurrentManeuverIndex,
				RouteProgress = prevState.RouteProgress,
				ManeuverProgress = prevState.ManeuverProgress,
				IsOnRoute = false,
				IsCalculating = ShouldCalculateRoute()
			};
		}

		return new RouteTrackingStatus
		{
			DisplayLocation = location,
			ManeuverProgress = RouteTrackingProgress.Empty,
			RouteProgress = RouteTrackingProgress.Empty,
			IsOnRoute = false,
			IsCalculating = ShouldCalculateRoute()
		};
	}
	
	//
	// Private Methods
	// 

	/// <summary>
	/// Create the display location to show the user icon on the map.
	/// </summary>
	private Esri.ArcGISRuntime.Location.Location CreateDisplayLocation(MapPoint snappedPoint, Esri.ArcGISRuntime.Location.Location location, double course)
	{
		return new Esri.ArcGISRuntime.Location.Location(
			snappedPoint,
			1.0,
			location.Velocity,
			course,
			false);
	}

	/// <summary>
	/// Create the route progress information.
	/// </summary>
	private static IRouteTrackingProgress CreateRouteProgress(MapPoint snappedLocation, IRoute route)
	{
		var proximityResult = GeometryEngine.NearestCoordinate(route.RouteGeometry!, snappedLocation);
		var fractionAlongLine = GeometryEngine.FractionAlong(route.RouteGeometry!, snappedLocation, 30.0);

		// If we are at the end of the route then return a result with empty remaining and full traversed geometry.

		if (proximityResult == null || Math.Abs(fractionAlongLine - 1.0) < 0.0001)
		{
			return new RouteTrackingProgress
			{
				RemainingDistanceMeters = 0,
				TraversedGeometry = route.RouteGeometry,
				RemainingGeometry = RouteExtensions.EmptyLine,
			};
		}

		// Split the route into remaining and traversed.

		var remainingPoints = new List<MapPoint>();
		var traversedPoints = new List<MapPoint>();

		for (int partIndex = 0; partIndex < route.RouteGeometry!.Parts.Count; partIndex++)
		{
			var routePart = route.RouteGeometry.Parts[partIndex];
			for (int pointIndex = 0; pointIndex < routePart.Points.Count; pointIndex++)
			{
				var point = routePart.Points[pointIndex];
				if (partIndex < proximityResult.PartIndex || (partIndex == proximityResult.PartIndex && pointIndex <= proximityResult.PointIndex))
				{
					traversedPoints.Add(point);
				}
				else
				{
					remainingPoints.Add(point);
				}
			}
		}

		// Insert the snapped location at the start of remainingPoints.
		remainingPoints.Insert(0, snappedLocation);

		// Append the snapped location at the end of traversedPoints.
		traversedPoints.Add(snappedLocation);

		// Create the return object.
		return new RouteTrackingProgress
		{
			RemainingDistanceMeters = CalculateRemainingDistance(route.LengthInMeters, fractionAlongLine),
			TraversedGeometry = new Polyline(traversedPoints),
			RemainingGeometry = new Polyline(remainingPoints),
		};
	}

	/// <summary>
	/// Create the maneuver progress information.
	/// </summary>
	private static IRouteTrackingProgress CreateManeuverProgress(MapPoint snappedLocation, RouteManeuverProximity closestManeuver)
	{
		var fractionAlongLine = GeometryEngine.FractionAlong(closestManeuver.Maneuver.Geometry!, snappedLocation, 30.0);

		// Create the return object.
		return new RouteTrackingProgress
		{
			RemainingDistanceMeters = CalculateRemainingDistance(closestManeuver.Maneuver.LengthInMeters, fractionAlongLine),
			TraversedGeometry = RouteExtensions.EmptyLine,
			RemainingGeometry = closestManeuver.Maneuver.Geometry,
		};
	}

	/// <summary>
	/// Calculate the remaining distance given the total distance and fraction along line.
	/// </summary>
	private static double CalculateRemainingDistance(double totalDistance, double fractionAlongLine)
	{
		return totalDistance - (totalDistance*fractionAlongLine);
	}
}
