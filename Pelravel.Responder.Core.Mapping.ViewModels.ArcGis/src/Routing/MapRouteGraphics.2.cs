/*
 * Holds the four graphics that draw one route: the travelled line, the remaining line, and the
 * start and finish markers. Current colours go to the remaining line and to markers not yet
 * passed. Past colours go to the travelled line and to passed markers. UpdateRouteGeometry swaps
 * in new geometry and can flip the started and finished flags, which every colour handler reads,
 * so a flip triggers a full colour refresh. Enumerating yields the graphics for an overlay, and
 * Destroy releases the colour resources.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using Esri.ArcGISRuntime.UI;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Colors;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Routing;

/// <summary>
/// The route override overlay
/// </summary>
public class MapRouteGraphics : ViewModelBase, IEnumerable<Graphic>, IDestructible
{
    private const int StopStrokeSize = 1;

    private const int StopSize = 16;

    private const int RouteSize = 4;

    private const int RouteStrokeSize = 1;

    private readonly MapRouteGraphic _routeGraphic;
    private readonly MapRouteGraphic _pastRouteGraphic;

    private readonly MapRouteStopGraphic _startGraphic;
    private readonly MapRouteStopGraphic _finishGraphic;

    /// <summary>
    /// Both flags start false and are only ever set to true. They decide whether each marker takes
    /// the current or the past colours.
    /// </summary>
    private bool _hasStarted;

    private bool _hasFinished;

    private readonly DynamicColorResource _stroke;

    private readonly DynamicColorResource _fill;
    private readonly DynamicColorResource _pastFill;
    private readonly DynamicColorResource _pastStroke;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="route"></param>
    /// <param name="fillColor"></param>
    /// <param name="strokeColor"></param>
    /// <param name="pastFillColor"></param>
    /// <param name="pastStrokeColor"></param>
    public MapRouteGraphics
    (
        IRoute route,
        DynamicColorResource fillColor,
        DynamicColorResource strokeColor,
        DynamicColorResource pastFillColor,
        DynamicColorResource pastStrokeColor
    )
    {
        _fill = fillColor;
        _stroke = strokeColor;
        _pastFill = pastFillColor;
        _pastStroke = pastStrokeColor;

        // ZIndex 0 to 3 stacks the travelled line lowest and the finish marker highest. The
        // travelled line has a stroke size of 0 and no geometry until the first update.
        _pastRouteGraphic = new MapRouteGraphic(_pastFill.Color, _pastStroke.Color, RouteSize, 0) { ZIndex = 0 };
        _routeGraphic = new MapRouteGraphic(_fill.Color, _stroke.Color, RouteSize, RouteStrokeSize) { ZIndex = 1 };

        _startGraphic = new MapRouteStopGraphic(_fill.Color, _stroke.Color, StopSize, StopStrokeSize) { ZIndex = 2 };
        _finishGraphic = new MapRouteStopGraphic(_fill.Color, _stroke.Color, StopSize, StopStrokeSize) { ZIndex = 3 };

        // Until the first update the whole route counts as remaining, and the markers sit at its
        // first start point and its last end point.
        _routeGraphic.Geometry = route.RouteGeometry;
        _startGraphic.Geometry = GetStartPoint(route);
        _finishGraphic.Geometry = GetFinishPoint(route);

        // The handlers ignore the value passed in and read the resource's Color property instead.
        _fill.RegisterForChanges(_ => OnFillChanged());
        _stroke.RegisterForChanges(_ => OnStrokeChanged());

        _pastFill.RegisterForChanges(_ => OnPastFillChanged());
        _pastStroke.RegisterForChanges(_ => OnPastStrokeChanged());
    }

    /// <summary>
    /// Updates the route geometry
    /// </summary>
    /// <param name="pastRoute"></param>
    /// <param name="route"></param>
    public void UpdateRouteGeometry(Esri.ArcGISRuntime.Geometry.Geometry? pastRoute, Esri.ArcGISRuntime.Geometry.Geometry? route)
    {
        var changed = false;

        _pastRouteGraphic.Geometry = pastRoute;
        _routeGraphic.Geometry = route;

        // Any first call marks the route as started, so the start marker moves to the past
        // colours.
        if (_hasStarted == false)
        {
            // Hide start, route has started
            _hasStarted = true;
            changed = true;
        }

        if (_hasFinished == false)
        {
            // Hide finish, route has ended
            if (_routeGraphic.Geometry?.IsEmpty == true)
            {
                _hasFinished = true;
                changed = true;
            }
        }

        // The handlers' results depend only on the flags, so colours are reapplied just when a
        // flag flips. Later calls only replace geometry.
        if (changed)
        {
            RefreshColors();
        }
    }

    private void RefreshColors()
    {
        // All four handlers run, because a flip moves a marker from the current-colour handlers to
        // the past-colour handlers.
        OnStrokeChanged();
        OnFillChanged();
        OnPastStrokeChanged();
        OnPastFillChanged();
    }

    private void OnStrokeChanged()
    {
        _routeGraphic.Stroke = _stroke.Color;

        if (_hasStarted == false)
        {
            _startGraphic.Stroke = _stroke.Color;
        }

        if (_hasFinished == false)
        {
            _finishGraphic.Stroke = _stroke.Color;
        }
    }

    private void OnFillChanged()
    {
        _routeGraphic.Fill = _fill.Color;

        if (_hasStarted == false)
        {
            _startGraphic.Fill = _fill.Color;
        }

        if (_hasFinished == false)
        {
            _finishGraphic.Fill = _fill.Color;
        }
    }

    private void OnPastStrokeChanged()
    {
        _pastRouteGraphic.Stroke = _pastStroke.Color;

        if (_hasStarted)
        {
            _startGraphic.Stroke = _pastStroke.Color;
        }

        if (_hasFinished)
        {
            _finishGraphic.Stroke = _pastStroke.Color;
        }
    }

    private void OnPastFillChanged()
    {
        _pastRouteGraphic.Fill = _pastFill.Color;

        if (_hasStarted)
        {
            _startGraphic.Fill = _pastFill.Color;
        }

        if (_hasFinished)
        {
            _finishGraphic.Fill = _pastFill.Color;
        }
    }

    [SuppressMessage("Design", "CA1062:Validate arguments of public methods")]
    private static Esri.ArcGISRuntime.Geometry.MapPoint? GetFinishPoint(IRoute route)
    {
        // The end point of the last part. It is null when the route has no geometry or no parts.
        var startPoint = route.RouteGeometry?.Parts.Select(x => x.EndPoint).LastOrDefault();
        return startPoint;
    }

    [SuppressMessage("Design", "CA1062:Validate arguments of public methods")]
    private static Esri.ArcGISRuntime.Geometry.MapPoint? GetStartPoint(IRoute route)
    {
        // The start point of the first part. It is null when the route has no geometry or no
        // parts.
        var startPoint = route.RouteGeometry?.Parts.Select(x => x.StartPoint).FirstOrDefault();
        return startPoint;
    }

    /// <inheritdoc />
    public IEnumerator<Graphic> GetEnumerator()
    {
        // Yields exactly these four graphics, in the same order as their ZIndex values.
        yield return _pastRouteGraphic;
        yield return _routeGraphic;
        yield return _startGraphic;
        yield return _finishGraphic;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Destroy
    /// </summary>
    public void Destroy()
    {
        // Only the colour resources are released. The graphics stay in whatever overlay holds them
        // until that overlay is cleared.
        _fill.Destroy();
        _stroke.Destroy();
        _pastFill.Destroy();
        _pastStroke.Destroy();
    }
}
