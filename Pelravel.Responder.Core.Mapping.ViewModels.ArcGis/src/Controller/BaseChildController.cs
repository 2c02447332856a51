/*
 * Ties a child controller's life cycle to one map controller. Initialize stores the controller and
 * subscribes to its view-initialized and view-destroyed events. Those events copy or clear the
 * local view and call the overridable hooks, so subclasses react by overriding
 * OnMapViewInitialised and OnMapViewDestroyed. Destroy clears the view and unhooks the events,
 * since the controller's event subscriptions keep this object reachable until then.
 */
using System;
using Esri.ArcGISRuntime.Mapping;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Wrappers;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;

/// <summary>
/// Base controller for child controllers to subscribe to start and stop of map services
/// </summary>
public abstract class BaseChildController(ILogger<BaseChildController> logger, IUiContext uiContext) : BaseLoggingViewModel(logger, uiContext), IBaseChildControllerInternal, IParameterized<IMapControllerInternal>
{
    /// <summary>
    /// Set only between an initialized notification and the next destroyed notification or Destroy.
    /// </summary>
    protected IMapViewInternal? MapView;

    /// <summary>
    /// Null until Initialize runs and again after Destroy, despite the non-nullable type.
    /// </summary>
    public IMapControllerInternal Controller { get; private set; } = null!;
    protected Map? Map => Controller?.Map;

    /// <summary>
    /// Initialize the controller
    /// </summary>
    /// <param name="controller"></param>
    public virtual void Initialize(IMapControllerInternal controller)
    {
        Controller = controller;
        Controller.MapViewInitialized += ControllerOnMapViewInitialized;
        Controller.MapViewDestroyed += ControllerOnMapViewDestroyed;
    }

    /// <summary>
    /// Call-back when map view is initialized
    /// </summary>
    protected virtual void OnMapViewInitialised() { }

    /// <summary>
    /// Callback when map view is destroyed
    /// </summary>
    protected virtual void OnMapViewDestroyed() { }

    private void ControllerOnMapViewInitialized(object sender, EventArgs e)
    {
        InitializeMapView();
    }

    private void ControllerOnMapViewDestroyed(object sender, EventArgs e)
    {
        DestroyMapView();
    }

    private void InitializeMapView()
    {
        // The hook is skipped when the same view is reported again, so OnMapViewInitialised runs
        // once per distinct view.
        if (!Equals(MapView, Controller.MapView))
        {
            MapView = Controller.MapView;
            OnMapViewInitialised();
        }
    }

    private void DestroyMapView()
    {
        if (MapView != null)
        {
            // The hook runs while MapView is still set, so subclasses can still detach from it.
            OnMapViewDestroyed();
            MapView = null;
        }
    }

    private void DestroyController()
    {
        if (Controller != null)
        {
            Controller.MapViewInitialized -= ControllerOnMapViewInitialized;
            Controller.MapViewDestroyed -= ControllerOnMapViewDestroyed;
            Controller = null!;
        }
    }

    public virtual void Destroy()
    {
        // The view is torn down before the controller is dropped, so the destroyed hook can still
        // reach Controller.
        DestroyMapView();
        DestroyController();
    }
}
