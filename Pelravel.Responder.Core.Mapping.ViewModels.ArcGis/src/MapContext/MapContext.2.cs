/*
 * Holds a map controller and lets others register callbacks to run when the context is destroyed.
 * Destroy tears down the controller first, only when it is destructible, and then notifies
 * listeners, so listeners run after the controller is gone.
 */
using System;
using Pelravel.Responder.Core.Mapping.ViewModels.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.MapContext;

public class MapContext : IMapContext, IDestroyPublisher, IDestructible
{
    private readonly DestroyPublisher _destroyPublisher;
    public IMapController Controller { get; }

    public MapContext(IMapController controller)
    {
        _destroyPublisher = new DestroyPublisher();
        Controller = controller;
    }

    public void ListenForDestroy(Action listener)
    {
        _destroyPublisher.ListenForDestroy(listener);
    }

    public void Destroy()
    {
        (Controller as IDestructible)?.Destroy();
        _destroyPublisher.Destroy();
    }
}
