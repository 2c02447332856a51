/*
 * Pairs a map controller with destroy notifications: holders of the context register callbacks
 * through ListenForDestroy, and Destroy first tears down the controller, if there is one, and then
 * has the publisher notify those listeners.
 */
using System;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.MapContext
{
    public class MapContext : BaseViewModel, IMapContext
    {
        private readonly DestroyPublisher _destroyPublisher;

        public MapContext(IMapControllerInternal controller)
        {
            _destroyPublisher = new DestroyPublisher();
            Controller = controller;
        }

        public IMapController Controller { get; }

        public void ListenForDestroy(Action listener)
        {
            _destroyPublisher.ListenForDestroy(listener);
        }

        public void Destroy()
        {
            Controller?.Destroy();
            _destroyPublisher.Destroy();
        }
    }
}
