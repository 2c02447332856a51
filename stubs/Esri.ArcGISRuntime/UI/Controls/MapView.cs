/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: the WPF control that
 * shows a two-dimensional map (see GeoView). Geometry and scale viewpoints become the kept
 * viewpoint; a rotation keeps the current target.
 */
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;

namespace Esri.ArcGISRuntime.UI.Controls;

public class MapView : GeoView
{
    public Map? Map { get; set; }

    public LocationDisplay LocationDisplay { get; } = new();

    public Task<bool> SetViewpointGeometryAsync(Geometry.Geometry boundingGeometry, double padding) =>
        SetViewpointAsync(new Viewpoint(boundingGeometry));

    public Task<bool> SetViewpointScaleAsync(double scale) =>
        CurrentViewpoint?.TargetGeometry is MapPoint center
            ? SetViewpointAsync(new Viewpoint(center, scale, CurrentViewpoint.Rotation))
            : Task.FromResult(false);

    public Task<bool> SetViewpointRotationAsync(double angleDegrees) =>
        CurrentViewpoint is { } current
            ? SetViewpointAsync(current.TargetGeometry is MapPoint center
                ? new Viewpoint(center, current.TargetScale, angleDegrees)
                : new Viewpoint(current.TargetGeometry, angleDegrees))
            : Task.FromResult(false);

    /// <summary>
    /// The map location under a point of the view; null, since nothing is drawn.
    /// </summary>
    public MapPoint? ScreenToLocation(System.Windows.Point screenPoint) => null;
}
