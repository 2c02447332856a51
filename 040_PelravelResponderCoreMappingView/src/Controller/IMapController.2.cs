using Pelravel.Responder.Core.Mapping.Services.Resilience;
using Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.LocationDisplay;
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;
using Pelravel.Responder.Core.Mapping.ViewModels.View;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Esri.ArcGISRuntime.Mapping;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Controller
{
    public interface IMapController : IDestructible
    {
        Map Map { get; }
        IMapLoader MapLoader { get; }
        IMapLocationDisplayController LocationDisplayController { get; }
        IMapViewpointController ViewpointController { get; }
        IBasemapController BasemapController { get; }
        IMapFeatureLayerController FeatureLayerController { get; }
        IMapGraphicsLayerController GraphicsLayerController { get; }
        IMapRoutingController RoutingController { get; }
        MenuItemViewModel ContextMenu { get; }
    }
}
