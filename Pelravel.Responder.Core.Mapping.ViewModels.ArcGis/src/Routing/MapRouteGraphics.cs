/*
 * Builds the four map graphics of a planned route (travelled line, remaining line, start marker,
 * finish marker) and keeps their colours in step with four colour resources. The constructor shows
 * the whole route as remaining and places the markers at the start of its first part and the end
 * of its last part. UpdateRouteGeometry later swaps in the travelled and remaining geometry and
 * sets two one-way flags. Those flags decide whether each marker takes the current or the past
 * colours, and every colour handler reads them. Enumerating yields the graphics for adding to an
 * overlay, and Destroy releases the colour resources.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Esri.ArcGISRuntime.UI;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Colors;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Routing
{
   public class MapRouteGraphics : BaseViewModel, IEnumerable<Graphic>, IDestructible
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
      /// One-way flags that UpdateRouteGeometry sets and nothing clears; each moves one marker from
      /// current to past colours.
      /// </summary>
      private bool _hasStarted;
      private bool _hasFinished;

      private readonly DynamicColorResource _stroke;
      private readonly DynamicColorResource _fill;
      private readonly DynamicColorResource _pastFill;
      private readonly DynamicColorResource _pastStroke;

      public MapRouteGraphics(
         IRoute route,
         DynamicColorResource fillColor,
         DynamicColorResource strokeColor,
         DynamicColorResource pastFillColor,
         DynamicColorResource pastStrokeColor)
      {
         _fill = fillColor;
         _stroke = strokeColor;
         _pastFill = pastFillColor;
         _pastStroke = pastStrokeColor;

         // The ZIndex values 0 to 3 stack the travelled line under the remaining line, with both
         // markers above the lines and the finish marker on top. The travelled line gets stroke
         // size 0 and has no geometry until the first update.
         _pastRouteGraphic = new MapRouteGraphic(_pastFill.Color, _pastStroke.Color, RouteSize, 0)
         {
            ZIndex = 0
         };
         _routeGraphic = new MapRouteGraphic(_fill.Color, _stroke.Color, RouteSize, RouteStrokeSize)
         {
            ZIndex = 1
         };

         _startGraphic = new MapRouteStopGraphic(_fill.Color, _stroke.Color, StopSize, StopStrokeSize) {ZIndex = 2};
         _finishGraphic = new MapRouteStopGraphic(_fill.Color, _stroke.Color, StopSize, StopStrokeSize) {ZIndex = 3};

         _routeGraphic.Geometry = route.RouteGeometry;
         _startGraphic.Geometry = GetStartPoint(route);
         _finishGraphic.Geometry = GetFinishPoint(route);

         // Each callback ignores its argument and re-reads the resource inside the handler, which
         // checks the flags again so a passed marker keeps its past colour.
         _fill.RegisterForChanges(c =>
         {
            OnFillChanged();
         });

         _stroke.RegisterForChanges(c =>
         {
            OnStrokeChanged();
         });

         _pastFill.RegisterForChanges(c =>
         {
            OnPastFillChanged();
         });

         _pastStroke.RegisterForChanges(c =>
         {
            OnPastStrokeChanged();
         });
      }

      /// <summary>
      /// The first call marks the start as passed. Any call whose remaining geometry is empty marks
      /// the finish as passed; a null remaining geometry does not. Colours are reapplied only when
      /// a flag changed, so later updates just move geometry.
      /// </summary>
      public void UpdateRouteGeometry(Esri.ArcGISRuntime.Geometry.Geometry pastRoute, Esri.ArcGISRuntime.Geometry.Geometry route)
      {
         bool stateChanged = false;

         _pastRouteGraphic.Geometry = pastRoute;
         _routeGraphic.Geometry = route;

         if (!_hasStarted)
         {
            _hasStarted = true;
            stateChanged = true;
         }

         if (!_hasFinished)
         {
            if (_routeGraphic.Geometry?.IsEmpty ?? false)
            {
               _hasFinished = true;
               stateChanged = true;
            }
         }

         if (stateChanged)
         {
            RefreshColors();
         }
      }

      /// <summary>
      /// The order does not matter: for each marker, the current and past handlers test
      /// complementary flags, so only one of them writes its colour.
      /// </summary>
      private void RefreshColors()
      {
         OnStrokeChanged();
         OnFillChanged();
         OnPastStrokeChanged();
         OnPastFillChanged();
      }

      /// <summary>
      /// Markers take the current stroke only while they are not yet passed; OnPastStrokeChanged
      /// covers the opposite case.
      /// </summary>
      private void OnStrokeChanged()
      {
         _routeGraphic.Stroke = _stroke.Color;

         if (!_hasStarted)
         {
            _startGraphic.Stroke = _stroke.Color;
         }
         if (!_hasFinished)
         {
            _finishGraphic.Stroke = _stroke.Color;
         }
      }

      private void OnFillChanged()
      {
         _routeGraphic.Fill = _fill.Color;

         if (!_hasStarted)
         {
            _startGraphic.Fill = _fill.Color;
         }
         if (!_hasFinished)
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

      /// <summary>
      /// Returns the end point of the last part, or null when the route has no geometry or no
      /// parts.
      /// </summary>
      private static Esri.ArcGISRuntime.Geometry.MapPoint GetFinishPoint(IRoute route)
      {
         var polyline = route.RouteGeometry;

         if (polyline == null)
         {
            return (null);
         }

         return polyline.Parts.Select(x => x.EndPoint).LastOrDefault();
      }

      /// <summary>
      /// Returns the start point of the first part, or null when the route has no geometry or no
      /// parts.
      /// </summary>
      private static Esri.ArcGISRuntime.Geometry.MapPoint GetStartPoint(IRoute route)
      {
         var polyline = route.RouteGeometry;

         if (polyline == null)
         {
            return (null);
         }

         return polyline.Parts.Select(x => x.StartPoint).FirstOrDefault();
      }

      /// <summary>
      /// Yields in z-order, travelled line first, and includes graphics whose geometry is still
      /// null.
      /// </summary>
      public IEnumerator<Graphic> GetEnumerator()
      {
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
      /// Releases only the colour resources; the graphics stay wherever the caller added them.
      /// </summary>
      public void Destroy()
      {
         _fill.Destroy();
         _stroke.Destroy();
         _pastFill.Destroy();
         _pastStroke.Destroy();
      }
   }
}
