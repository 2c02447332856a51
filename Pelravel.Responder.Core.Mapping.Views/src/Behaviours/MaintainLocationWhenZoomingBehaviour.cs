/*
 * Holds the map centre fixed during pinch-zoom and turns each mouse-wheel event into a single zoom
 * step. A manipulation records the centre when it starts. Once a scale update arrives, every later
 * delta and the completion re-apply that centre at the current scale, and completion then clears
 * the state. The wheel handler is hooked on the inner MapView after the control first loads and is
 * removed on detach.
 */
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.UI;
using Esri.ArcGISRuntime.UI.Controls;
using Pelravel.Responder.Core.Mapping.Util.ArcGis.Extensions;
using Pelravel.Responder.Core.Mapping.ViewModels.View;
using Pelravel.Responder.Core.Mapping.Views.Controls;
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.Mapping.Views.Behaviours
{
    public class MaintainLocationWhenZoomingBehaviour : Behavior<Controls.MapControl>
    {
        /// <summary>
        /// Centre captured at the start of a manipulation, or re-captured on the first scaling
        /// frame; null outside a manipulation.
        /// </summary>
        private GeoCoordinate? _originalCentre;
        /// <summary>
        /// Set on the first delta that scales and kept until completion, so a gesture that only
        /// pans is never re-centred.
        /// </summary>
        private bool _maintainingOriginalCentre;

        public IMapViewpointController ViewpointController
        {
            // Null when the control's context or controller is absent; the centre reads and zoom
            // calls are then no-ops.
            get { return AssociatedObject.Context?.Controller?.ViewpointController; } 
        }

        public MapView MapView
        {
            get { return AssociatedObject._mapView; }
        }

        protected override void OnAttached()
        {
            AssociatedObject.Loaded += AssociatedObjectOnLoaded;
            AssociatedObject.ManipulationStarted += ManipulationStarted;
            AssociatedObject.ManipulationDelta += ManipulationDelta;
            AssociatedObject.ManipulationCompleted += ManipulationCompleted;
        }

        protected override void OnDetaching()
        {
            if (MapView != null)
            {
                MapView.PreviewMouseWheel -= MapViewOnPreviewMouseWheel;
            }

            AssociatedObject.Loaded -= AssociatedObjectOnLoaded;
            AssociatedObject.ManipulationStarted -= ManipulationStarted;
            AssociatedObject.ManipulationDelta -= ManipulationDelta;
            AssociatedObject.ManipulationCompleted -= ManipulationCompleted;
        }

        private void AssociatedObjectOnLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes itself so the wheel handler is added only once, even if the control
            // loads again.
            AssociatedObject.Loaded -= AssociatedObjectOnLoaded;
            if (MapView != null)
            {
                MapView.PreviewMouseWheel += MapViewOnPreviewMouseWheel;
            }
        }

        private void ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            _originalCentre = ViewpointController?.CenterCoordinate;            
        }

        private void ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            if (!_maintainingOriginalCentre && e.HasScaleUpdate())
            {
                // When the first scaling frame also translates, the pinch has already moved the
                // view, so the current centre replaces the one taken at gesture start.
                if(e.HasTranslateUpdate())
                {
                    //The zoom causes a translate so we should set the centre to that point and maintain
                    _originalCentre = ViewpointController?.CenterCoordinate;
                }

                _maintainingOriginalCentre = true;
            }

            MaintainOriginalCentre();
        }

        private void ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            MaintainOriginalCentre();
            _maintainingOriginalCentre = false;
            _originalCentre = null;
        }

        private void MaintainOriginalCentre()
        {
            if (_maintainingOriginalCentre &&  _originalCentre.HasValue)
            {
                CentreMap(_originalCentre.ToMapPoint());
            }
        }

        public void CentreMap(MapPoint? mapPoint)
        {
            if (mapPoint != null && MapView != null)
            {
                var viewpoint = MapView.GetCurrentViewpoint(ViewpointType.CenterAndScale);
                // Keeps the current target scale so that only the position changes; with no
                // current viewpoint, the map is centred without a scale.
                Viewpoint newPoint = viewpoint != null ? new Viewpoint(mapPoint, viewpoint.TargetScale) : new Viewpoint(mapPoint);
                MapView.SetViewpoint(newPoint);
            }
        }

        private void MapViewOnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Only the sign of Delta counts: any positive amount gives one ZoomIn, any negative
            // amount gives one ZoomOut, and zero zooms nothing.
            if (e.Delta > 0)
            {
                ViewpointController?.ZoomIn();
            }
            else if(e.Delta < 0)
            {
                ViewpointController?.ZoomOut();
            }

            // Marks the wheel event handled even when Delta is zero, so the paired bubbling
            // MouseWheel event arrives already handled.
            e.Handled = true;
        }
    }
}
