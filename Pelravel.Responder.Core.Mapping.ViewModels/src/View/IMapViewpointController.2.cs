using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Core.Mapping.ViewModels.View;

/// <summary>
/// Manages the viewpoint of the map view.
/// </summary>
public interface IMapViewpointController
{
    /// <summary>
    /// Raised when the viewpoint of the map changes.
    /// </summary>
    event EventHandler? ViewpointChanged;

    /// <summary>
    /// Raised when the user taps on the map.
    /// </summary>
    event EventHandler? ViewpointTapped;

    /// <summary>
    /// Raised when the "Map Home" button is tapped.
    /// </summary>
    event EventHandler? HomeRequested;

    /// <summary>
    /// Returns the center coordinate of the logical touch position where the user right clicked (right-mouse down) on the map, or <see langword="null"/>
    /// if the user has not right clicked on the map.
    /// </summary>
    GeoCoordinate? RightClickCoordinate { get; }

    /// <summary>
    /// Gets the geographic center coordinate of the map view, or <see langword="null"/> if it is not available.
    /// </summary>
    [PublicAPI]
    GeoCoordinate? CenterCoordinate { get; }

    /// <summary>
    /// Returns the center coordinate of the location the user tapped on the map, or <see langword="null"/>
    /// if the user has not tapped on the map.
    /// </summary>
    GeoCoordinate? TappedCoordinate { get; }

    /// <summary>
    /// Gets a command that the application invokes when the user requests navigation to the "Map Home" view.
    /// </summary>
    [PublicAPI]
    ActionCommand HomeCommand { get; }

    /// <summary>
    /// Gets a command to zoom in.
    /// </summary>
    [PublicAPI]
    ActionCommand ZoomInCommand { get; }

    /// <summary>
    /// Gets a command to zoom out.
    /// </summary>
    [PublicAPI]
    ActionCommand ZoomOutCommand { get; }

    /// <summary>
    /// Zooms in toward the center. Use when zooming in to details is desired.
    /// </summary>
    [PublicAPI]
    void ZoomIn();

    /// <summary>
    /// Zooms out from the center. Use when more context is desired.
    /// </summary>
    [PublicAPI]
    void ZoomOut();

    /// <summary>
    /// Navigates to the "Map Home" viewpoint.
    /// </summary>
    [PublicAPI]
    void Home();

    /// <summary>
    /// Sets the viewpoint to encompass specified locations.
    /// </summary>
    /// <param name="geoCoordinate">The locations as geographic coordinates.</param>
    [PublicAPI]
    void SetMapCenter(params GeoCoordinate[] geoCoordinate);

    /// <summary>
    /// Sets the viewpoint to encompass specified locations.
    /// </summary>
    /// <param name="bounds">The locations as geographic <see cref="GeoBounds"/>.</param>
    [PublicAPI]
    void SetMapCenter(GeoBounds bounds);

    /// <summary>
    /// Requests, and asynchronously waits to receive, a new viewpoint to encompass specified locations.
    /// </summary>
    /// <param name="geoCoordinate">The locations as geographic coordinates.</param>
    [PublicAPI]
    Task SetMapCenterAsync(params GeoCoordinate[] geoCoordinate);

    /// <summary>
    /// Requests, and asynchronously waits to receive, a new viewpoint to encompass specified locations.
    /// </summary>
    /// <param name="padding">A pixel padding.</param>
    /// <param name="geoCoordinate">The locations as geographic coordinates.</param>
    [PublicAPI]
    Task SetMapCenterAsync(double padding, params GeoCoordinate[] geoCoordinate);

    /// <summary>
    /// Sets the map center and scale to the given location and scale.
    /// </summary>
    /// <param name="geoCoordinate">The locations as geographic coordinates.</param>
    /// <param name="scale">The scale to be used.</param>
    void SetMapCenterAndScale(GeoCoordinate geoCoordinate, double scale);
}
