/*
 * Map right-click menu that offers setting and resetting a simulated location when route
 * simulation is enabled, and hides itself when it has no items.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Core.Mapping.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;

public class MapContextMenu : MenuItemViewModel, IParameterized<MapController>
{
    private readonly IMapRouteSimulationService _mapRouteSimulationService;
    private MapController _mapController;
    
    public MapContextMenu(
        ILogger<MapContextMenu> logger,
        IMapRouteSimulationService mapRouteSimulationService) 
        : base(logger)
    {
        _mapRouteSimulationService = mapRouteSimulationService;
        // CreateChildren is an iterator, so ToList evaluates it now; the feature flag is therefore
        // read once, at construction.
        Children = CreateChildren().ToList();
    }

    /// <summary>
    /// Visible only when Children holds at least one item; with the feature disabled the list built
    /// here is empty.
    /// </summary>
    public override bool IsVisible => Children is { Count: > 0 };

    /// <summary>
    /// Must run before SetDemoLocation, which reads the controller's ViewpointController.
    /// </summary>
    public void Initialize(MapController controller)
    {
        _mapController = controller;
    }

    private IEnumerable<MenuItemViewModel> CreateChildren()
    {
        if (_mapRouteSimulationService.IsFeatureEnabled)
        {
            yield return new MenuItemViewModel(_logger, Resources.Map_SetDemoLocation, 
                new ActionCommand(SetDemoLocation));
            yield return new MenuItemViewModel(_logger, Resources.Map_ResetDemoLocation, 
                new ActionCommand(ResetDemoLocation));
        }
    }

    private void ResetDemoLocation()
    {
        _mapRouteSimulationService.ResetLocation();
    }

    private void SetDemoLocation()
    {
        // Nothing happens unless a right-click coordinate has been recorded.
        if (_mapController.ViewpointController.RightClickCoordinate != null)
        {
            _mapRouteSimulationService.SetLocation(_mapController.ViewpointController.RightClickCoordinate.Value, 0d);
        }
    }
}
