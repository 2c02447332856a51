/*
 * Gathers the map component behind one contract: the Esri Map instance, a map loader, one
 * controller each for device location, viewpoint, basemaps, feature layers, graphics layers,
 * routing and the map's actions, and the root context menu item. Consumers reach every map
 * feature through this single object, which IMapContext exposes. Because it is IDestructible,
 * whoever holds it is responsible for destroying it when the map goes away.
 */
using Esri.ArcGISRuntime.Mapping;

using Pelravel.Responder.Core.Mapping.Services.Resilience;
using Pelravel.Responder.Core.Mapping.ViewModels.Actions;
using Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.LocationDisplay;
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;
using Pelravel.Responder.Core.Mapping.ViewModels.View;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Controller;

/// <summary>
///     Defines the features and state provided by the map component.
/// </summary>
/// <remarks>
/// The map control consists of a layering system. The map is a <see cref="System.Windows.UIElement" /> that can host child
/// controls specified in the map template. To provide independence from the UI layer, the map component behaviour is
/// split over an MVVM interface hierarchy.
/// For example, the <see cref="IMapLocationDisplayController.IsEnabled" /> property is provided by the component controller
/// user input to enable the current location of the device, via GPS or otherwise, on-screen.
/// </remarks>
public interface IMapController : IDestructible
{
    /// Provides the feature specific controllers.

    Map Map { get; }

    IMapLoader MapLoader { get; }

    IMapLocationDisplayController LocationDisplayController { get; }

    IMapViewpointController ViewpointController { get; }

    IBasemapController BasemapController { get; }

    IMapFeatureLayerController FeatureLayerController { get; }

    IMapGraphicsLayerController GraphicsLayerController { get; }

    /// Routing Controller
    IMapRoutingController RoutingController { get; }

    IMapActionController ActionController { get; }

    /// <summary>
    /// The context menu is backed by a single root menu view model rather than by a list of items.
    /// </summary>
    MenuItemViewModel ContextMenu { get; }
}
