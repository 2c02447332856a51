/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: the WPF control that
 * shows a map, with its overlays, selection look, location display and viewpoint. Nothing is
 * drawn: a set viewpoint is kept and reported back, with ViewpointChanged raised, and since no
 * screen point falls on anything drawn, identify finds no graphics and a screen point maps to no
 * location.
 */
using System.Windows;
using System.Windows.Controls;
using Esri.ArcGISRuntime.Mapping;

namespace Esri.ArcGISRuntime.UI.Controls;

public abstract class GeoView : Control
{
#pragma warning disable CS0067 // Nothing is drawn, so nothing is tapped.
    public event EventHandler<GeoViewInputEventArgs>? GeoViewTapped;
#pragma warning restore CS0067

    public event EventHandler? ViewpointChanged;

    public GraphicsOverlayCollection? GraphicsOverlays { get; set; } = new();

    public SelectionProperties? SelectionProperties { get; set; }

    /// <summary>
    /// The margins of the view that overlaid controls cover, kept as set.
    /// </summary>
    public Thickness ViewInsets { get; set; }

    protected Viewpoint? CurrentViewpoint { get; private set; }

    public Viewpoint? GetCurrentViewpoint(ViewpointType viewpointType) => CurrentViewpoint;

    public void SetViewpoint(Viewpoint viewpoint)
    {
        CurrentViewpoint = viewpoint;
        ViewpointChanged?.Invoke(this, EventArgs.Empty);
    }

    public Task<bool> SetViewpointAsync(Viewpoint viewpoint)
    {
        SetViewpoint(viewpoint);
        return Task.FromResult(true);
    }

    public void CancelSetViewpointOperations()
    {
    }

    public Task<IdentifyGraphicsOverlayResult> IdentifyGraphicsOverlayAsync(GraphicsOverlay graphicsOverlay,
        Point screenPoint, double tolerance, bool returnPopupsOnly, int maximumResults) =>
        Task.FromResult(new IdentifyGraphicsOverlayResult(graphicsOverlay, []));
}

public class GeoViewInputEventArgs : EventArgs
{
    public GeoViewInputEventArgs(Point position, Geometry.MapPoint? location)
    {
        Position = position;
        Location = location;
    }

    public Point Position { get; }

    public Geometry.MapPoint? Location { get; }
}
