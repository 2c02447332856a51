/*
 * Wraps the first route of a solve result and walks it as tracking updates arrive. Initialize
 * copies the stops, travel figures, instructions and geometry, then cuts the geometry into one
 * WGS84 polyline for each pair of consecutive route points. Each progress update rescales travel
 * time, swaps in the remaining geometry and, through UpdateDrivingSegments, moves a segment index
 * forward to pick the sub-directions for the current section.
 */
using System.Collections.Immutable;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Tasks.NetworkAnalysis;
using Pelravel.Responder.Core.Mapping.Services.Internal.Extensions;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Core.Mapping.Util.ArcGis.Extensions;
using Pelravel.Responder.Infrastructure.Util.Factory;
using RouteStop = Pelravel.Responder.Core.Mapping.Services.Routing.RouteStop;
using RouteParameters = Pelravel.Responder.Core.Mapping.Services.Routing.RouteParameters;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Routing;

public class ArcGisRoute : IRoute, IParameterized<RouteResult>
{
    public void Initialize(RouteResult routeResult)
    {
        // First() throws if the result holds no routes, and any further routes are ignored.
        Esri.ArcGISRuntime.Tasks.NetworkAnalysis.Route arcRoute = routeResult.Routes.First();
        
        // Only a travel-time impedance gives a limit: a window end of 45.8 minutes becomes 45
        // after the int cast, and a missing window end stays null.
        int? maxTravelTimeMins = arcRoute.RouteParameters.ImpedanceAttributeName == RoutingExtensions.TravelTimeAttribute
            ? (int?)arcRoute.RouteParameters.TravelTimeWindowEnd?.TotalMinutes
            : null;
        
        int? maxTravelDistanceMiles = arcRoute.RouteParameters.ImpedanceAttributeName == RoutingExtensions.TravelDistanceAttribute
            ? (int?)arcRoute.RouteParameters.TravelTimeWindowEnd?.Minutes
            : null;

        // Start and destination are the first and last stops in their stored order.
        RouteParameters = new RouteParameters
        {
            Start = arcRoute.RouteParameters.Stops.First().ToRouteStop(),
            Destination = arcRoute.RouteParameters.Stops.Last().ToRouteStop(),
            MaxRoutingTimeMinutes = maxTravelTimeMins,
            MaxTravelDistanceMiles = maxTravelDistanceMiles
        };
        
        RawArcRoute = arcRoute;
        // The cast truncates, so 12.9 minutes is stored as 12.
        TravelTimeMinutes = (int)arcRoute.TravelTime.TotalMinutes;
        TravelDistance = arcRoute.TravelDistance;
        DrivingInstructions = arcRoute.DirectionManeuvers.ToDrivingStep();
        CompleteGeometry = arcRoute.Geometry;
        DrivingInstructionRoutePoints = CompleteGeometry.CreateRoutePointsFromRoute();

        RouteSegments = ImmutableArray<Polyline>.Empty;
        // Each consecutive pair of route points gives one segment: five points give four segments,
        // and fewer than two points leave the array empty.
        for (int i = 1; i < DrivingInstructionRoutePoints.Count; i++)
        {
            RouteSegments = RouteSegments.Add(GetGeometryBetweenRoutePoints(DrivingInstructionRoutePoints[i - 1], DrivingInstructionRoutePoints[i]));
        }
    }
    
    internal Esri.ArcGISRuntime.Tasks.NetworkAnalysis.Route? RawArcRoute { get; private set; }
    RouteParameters IRoute.RouteParameters => RouteParameters!;
    public int TravelTimeMinutes { get; private set; }
    public double TravelDistance { get; private set; }
    public IReadOnlyList<MapDrivingInstruction>? DrivingInstructions { get; private set; }
    public Polyline? CompleteGeometry { get; private set; }
    public ImmutableArray<Polyline> RouteSegments { get; private set; }
    public IReadOnlyList<RoutePoint>? DrivingInstructionRoutePoints { get; private set; }
    
    internal RouteParameters? RouteParameters { get; private set; }
    
    // This needs to be initialized before the above properties are referenced, since they take their data directly from the result.
    
    public void IncorporateRouteTrackingProgressUpdate(RouteTrackingProgress update)
    {
        // When the remaining geometry has no points, the start collapses to the destination.
        RouteParameters.Start = update.RemainingGeometry.Points.FirstOrDefault()?.ToRouteStop() ?? RouteParameters.Destination;
        // Time is scaled by the share of distance left, before TravelDistance is overwritten on
        // the next line: 20 minutes over 10,000 m with 2,500 m remaining gives 5. Each later
        // update scales from the previous update's figures.
        TravelTimeMinutes = (int)(TravelTimeMinutes * update.RemainingDistanceMeters / TravelDistance);
        TravelDistance = update.RemainingDistanceMeters;

        // This runs against the update's remaining geometry while RouteSegments still holds the
        // segments built in Initialize, so the segment index stays relative to the original route.
        RouteTrackingSubDirections = UpdateDrivingSegments(update);
        
        CompleteGeometry = update.RemainingGeometry;
        
        DrivingInstructionRoutePoints = update.RemainingGeometry.CreateRoutePointsFromRoute();
    }
    
    public int? RouteTrackingSegmentIndex { get; private set; }
    public RouteSubDirections? RouteTrackingSubDirections { get; private set; }
    
    private RouteSubDirections? UpdateDrivingSegments(RouteTrackingProgress routeTrackingProgress)
    {
        // The index is set lazily on the first update, and only when Initialize stored a route.
        if (!RouteTrackingSegmentIndex.HasValue && RawArcRoute != null)
            RouteTrackingSegmentIndex = InitialDrivingSegmentIndex();

        // Without an index or instructions, the stored sub-directions are cleared and null is
        // returned.
        if (!RouteTrackingSegmentIndex.HasValue || DrivingInstructions == null)
            return RouteTrackingSubDirections = null;
        
        // A distance of zero or less puts the next maneuver point at the start of the remaining
        // line, so the index keeps advancing until that distance is positive or the last segment
        // is reached.
        while (RouteTrackingSegmentIndex.Value + 1 < RouteSegments.Length && RemainingDistanceAlongCurrentSegment(routeTrackingProgress) <= 0)
        {
            Polyline nextPolyline = RouteSegments[RouteTrackingSegmentIndex.Value + 1];
            int nextMainDrivingInstructionIndex = DrivingInstructions.MainManeuver(nextPolyline).Index;
            
            // While the first instruction equals a default instance, the index advances without
            // the main-instruction check below.
            if (Equals(DrivingInstructions.First(), new MapDrivingInstruction()))
            {
                RouteTrackingSegmentIndex += 1;
                continue;
            }

            // When the next segment's main instruction index equals the current index, the walk
            // stops early. NextDrivingSegment does the increment itself, so it is not repeated
            // here.
            if (nextMainDrivingInstructionIndex == RouteTrackingSegmentIndex)
                return RouteTrackingSubDirections = NextDrivingSegment();

            RouteTrackingSegmentIndex += 1;
        }
            
        return RouteTrackingSubDirections = CurrentDrivingSegment();
    }
    
    private int InitialDrivingSegmentIndex()
    {
        // Gives 1 when the first segment yields no sub-directions, which skips to the second
        // segment. Null instructions make the pattern fail and give 0, and RouteSegments[0] throws
        // on an empty array.
        return RouteTrackingSegmentIndex ?? 
            // If there hasn't been a segment index for this route yet, see what instruction text we have for the current position on the route.
            (DrivingInstructions?.First().ToSubDirections(RouteSegments[0], DrivingInstructions?[0]) is RouteSubDirections firstSection && firstSection.DrivingSubDirections.IsEmpty
                ? 1
                : 0);
    }
    
    private double RemainingDistanceAlongCurrentSegment(RouteTrackingProgress routeTrackingProgress)
    {
        // On the last segment there is no next maneuver to measure to, so the whole remaining
        // distance counts.
        if (RouteTrackingSegmentIndex + 1 == RouteSegments.Length)
            return routeTrackingProgress.RemainingDistanceMeters;

        MapDrivingInstruction drivingInstructionNextManeuver = DrivingInstructions[RouteTrackingSegmentIndex.Value + 1];
        
        // With unlimited tolerance, FractionAlong gives the share of the remaining line that lies
        // before the next maneuver point: 0.25 of 4,000 m gives 1,000 m.
        return GeometryEngine.FractionAlong(routeTrackingProgress.RemainingGeometry, drivingInstructionNextManeuver.RoutePoint.Point, double.PositiveInfinity)
            * routeTrackingProgress.RemainingDistanceMeters;
    }
    
    private RouteSubDirections CurrentDrivingSegment()
    {
        if (RouteTrackingSegmentIndex == null)
            return new RouteSubDirections();
        
        int nextSegmentId = RouteTrackingSegmentIndex.Value + 1;
        // Shows the segment after the current one, or the current one on the last segment: with
        // four segments, index 1 shows segment 2 and index 3 shows segment 3.
        Polyline polyline = RouteSegments[nextSegmentId == RouteSegments.Length ? nextSegmentId - 1 : nextSegmentId];
        int stepIndex = DrivingInstructions.MainManeuver(polyline).Index;
        IReadOnlyList<MapDrivingInstruction> drivingInstructions = DrivingInstructions.SubDirections(stepIndex);

        return new RouteSubDirections
        {
            RouteSectionPolyline = polyline,
            DrivingSubDirections = drivingInstructions,
            MainDirection = drivingInstructions.MainDirection()
        };
    }

    private RouteSubDirections NextDrivingSegment()
    {
        RouteTrackingSegmentIndex += 1;
        Polyline polyline = RouteSegments[RouteTrackingSegmentIndex.Value];
        int nextSegmentId = RouteTrackingSegmentIndex.Value + 1;
        // Unlike CurrentDrivingSegment, the polyline is the newly current segment, and the lookup
        // is clamped against the instruction count rather than the segment count.
        int stepIndex = DrivingInstructions.MainManeuver(nextSegmentId < DrivingInstructions.Count ? nextSegmentId : nextSegmentId - 1).Index;
        IReadOnlyList<MapDrivingInstruction> drivingInstructions = DrivingInstructions.SubDirections(stepIndex);
        
        // MainDirection takes the first sub-direction, so First() throws if the step has none.
        return new RouteSubDirections
        {
            RouteSectionPolyline = polyline,
            DrivingSubDirections = drivingInstructions,
            MainDirection = drivingInstructions.First()
        };
    }

    private static Polyline GetGeometryBetweenRoutePoints(RoutePoint start, RoutePoint end)
    {
        PolylineBuilder builder = new(SpatialReferences.Wgs84);
        // Points come from the start point's remaining geometry, cut between the two route points,
        // and are rebuilt as a WGS84 polyline.
        builder.AddPoints(start.RemainingGeometry.CreateGeometryBetweenRoutePoints(start, end).EnumeratePoints());
        return builder.ToGeometry();
    }

    public override string ToString()
    {
        // The null-forgiving dereferences throw if Initialize has not run.
        return string.Join(
            ' ',
            [
                $"{nameof(DrivingInstructions)}: {DrivingInstructions!.Count}",
                $"{nameof(RouteSegments)}: {RouteSegments.Length}",
                $"{nameof(DrivingInstructionRoutePoints)}: {DrivingInstructionRoutePoints!.Count}",
                $"{nameof(CompleteGeometry)}: {CompleteGeometry!.Points.Count}",
                $"{nameof(RouteTrackingSegmentIndex)}: {RouteTrackingSegmentIndex}",
                $"{nameof(RouteTrackingSubDirections)}: {RouteTrackingSubDirections}",
                $"{nameof(RouteParameters)}: {RouteParameters}"
            ]);
    }
}
