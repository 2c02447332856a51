using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Location;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.UI;
using Esri.ArcGISRuntime.UI.Controls;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Wrappers
{
    /// <summary>
    /// Wraps the Esri MapView.
    /// This interface is specific to the DataModel, and is here to minimize impact on the rest of
    /// the DataModel if the API changes.
    /// </summary>
    public interface IMapViewInternal : IDestructible
    {
        /// <summary>
        /// Raised when the map has been tapped.
        /// </summary>
        event EventHandler<GeoViewInputEventArgs> GeoViewTapped;

        /// <summary>
        /// Raised when the view has been panned or zoomed.
        /// </summary>
        event EventHandler ViewpointChanged;

        /// <summary>
        /// Raised when the right mouse button is pressed over the view.
        /// </summary>
        event MouseButtonEventHandler MouseRightButtonDown;
        
        /// <summary>
        /// Gets the location display. May be null.
        /// </summary>
        IMapLocationDisplayInternal LocationDisplay { get; }

        /// <summary>
        /// Identify graphics in a single graphics overlay asynchronously.
        /// </summary>
        /// <param name="overlay">The overlay to identify.</param>
        /// <param name="point">The location to identify as a <see cref="Point"/>. Must be in DIPs.</param>
        /// <param name="tolerance">The tolerance (in DIPs) around geometries to identify. Must be positive.</param>
        /// <param name="returnPopupsOnly">Whether only popups should be returned.</param>
        /// <param name="maxResults">The maximum number of results to return; the topmost graphic only by default.</param>
        /// <returns>The identify result.</returns>
        Task<IdentifyGraphicsOverlayResultInternal> IdentifyGraphicsOverlayAsync(GraphicsOverlay overlay,
            Point point, double tolerance, bool returnPopupsOnly, int maxResults = 1);

        /// <summary>
        /// Sets the viewpoint to a new viewpoint.
        /// </summary>
        /// <param name="vp">The viewpoint to navigate to.</param>
        void SetViewpoint(Viewpoint vp);

        /// <summary>
        /// Sets the viewpoint to a new viewpoint asynchronously.
        /// </summary>
        /// <param name="vp">The viewpoint to navigate to.</param>
        /// <returns>A <see cref="Task"/> to await.</returns>
        Task SetViewpointAsync(Viewpoint vp);

        /// <summary>
        /// Navigates to a specified geometry with padding. This will not immediately navigate to that extent; it will navigate to
        /// the scale and center where the geometry would be padded inside the visible extent.
        /// </summary>
        /// <param name="geometry">The geometry to pad.</param>
        /// <param name="padding">The padding to use.</param>
        /// <returns>A <see cref="Task"/> to await.</returns>
        Task SetViewpointGeometryAsync(Geometry geometry, double padding);

        /// <summary>
        /// Sets the map scale without altering the current rotation.
        /// </summary>
        /// <param name="scale">The scale to set.</param>
        /// <returns>The wait handle. Returns true if the navigation completed.</returns>
        Task<bool> SetViewpointScaleAsync(double scale);

        /// <summary>
        /// Sets the map rotation without altering the current scale.
        /// </summary>
        /// <param name="angleDegrees">The rotation angle in degrees.</param>
        /// <returns>The wait handle. Returns true if the navigation completed.</returns>
        Task<bool> SetViewpointRotationAsync(double angleDegrees);

        /// <summary>
        /// Gets the viewpoint. If the view is not displaying, this will
        /// either be a default viewpoint or the current viewpoint of the map,
        /// whichever one is loaded.
        /// </summary>
        /// <param name="centerAndScale">The viewpoint type.</param>
        /// <returns>The current viewpoint representing the view, or null.</returns>
        Viewpoint GetCurrentViewpoint(ViewpointType centerAndScale);

        /// <summary>
        /// Cancels any existing viewpoint tasks.
        /// </summary>
        void CancelSetViewpointOperations();

        /// <summary>
        /// Gets the map location asscociated to the given event.
        /// </summary>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/>.</param>
        /// <returns>A <see cref="GeoCoordinate"/> for the given point.</returns>
        GeoCoordinate? GetMouseLocation(MouseButtonEventArgs e);
    }
}
