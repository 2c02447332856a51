/*
 * Controls which part of the map is shown: zoom, home, rotation, and centring on points or on
 * bounds. It also reports the centre, tapped and right-clicked coordinates, each of which may be
 * null. The async centring and zoom calls can be awaited before acting on the new view, and zoom
 * and rotation return a bool for their outcome. Shared scale and padding values sit alongside the
 * interface.
 */
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using System.Windows.Input;

namespace Pelravel.Responder.Core.Mapping.ViewModels.View;

public interface IMapViewpointController
{
    event EventHandler ViewpointChanged;

    event EventHandler ViewpointTapped;

    event EventHandler HomeRequested;

    GeoCoordinate? CenterCoordinate { get; }

    GeoCoordinate? RightClickCoordinate { get; }

    GeoCoordinate? TappedCoordinate { get; }

    ICommand HomeCommand { get; }

    ICommand ZoomInCommand { get; }

    ICommand ZoomOutCommand { get; }

    void ZoomIn();

    void ZoomOut();

    void Home();

    void SetMapCenter(params GeoCoordinate[] geoCoordinate);

    void SetMapCenter(GeoBounds bounds);
    
    Task SetMapCenterAsync(params GeoCoordinate[] geoCoordinate);

    Task SetMapCenterAsync(double padding, params GeoCoordinate[] geoCoordinate);

    void SetMapCenterAndScale(GeoCoordinate geoCoordinate, double scale);

    Task<bool> ZoomToScaleAsync(double scale);

    Task<bool> SetMapRotationAsync(double angleDegrees);
}

public static class ViewpointConstants
{
    public const double MaxScale = 500; //max 1/500 zoom level

    public const double MapCentreScale = 8000;

    public const double MapApproachScale = 6000;

    /// <summary>
    /// Applied to a scale of 8000, this gives 4000, which shows the map twice as close;
    /// ZoomOutMultiplier reverses it.
    /// </summary>
    public const double ZoomInMultiplier = 0.5;

    public const double ZoomOutMultiplier = 2;

    public const double GeometryCentrePadding = 100;
}
