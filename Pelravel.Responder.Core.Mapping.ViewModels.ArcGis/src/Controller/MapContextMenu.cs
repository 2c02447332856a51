/*
 * Builds the map's right-click menu. It offers setting and resetting the simulated demo location
 * when route simulation is enabled, and is hidden when it has no entries. Setting the location
 * uses the coordinate the viewpoint controller recorded for the last right-click, so Initialize
 * must supply the map controller before either command runs.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Core.Mapping.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;

/// <summary>
/// Map context menu
/// </summary>
public class MapContextMenu : MenuItemViewModel, IParameterized<IMapControllerInternal>
{
    private readonly IMapRouteSimulationService _mapRouteSimulationService;

    private IMapControllerInternal _mapController = null!;

    /// <summary>
    /// Map context menu
    /// </summary>
    /// <param name="loggerFactory"></param>
    /// <param name="uiContext"></param>
    /// <param name="mapRouteSimulationService"></param>
    public MapContextMenu(ILoggerFactory loggerFactory, IUiContext uiContext, IMapRouteSimulationService mapRouteSimulationService) : base(loggerFactory.CreateLogger<MapContextMenu>(), uiContext, null)
    {
        _mapRouteSimulationService = mapRouteSimulationService;
        // ToList runs the iterator now, so the feature flag is read once at construction and a
        // later change to it does not add or remove entries.
        Children = CreateChildren().ToList();
    }

    /// <summary>
    /// Also false while Children is null, because a null count compared with zero gives false.
    /// </summary>
    public override bool IsVisible => Children?.Count > 0;

    public void Initialize(IMapControllerInternal controller)
    {
        _mapController = controller;
    }

    private IEnumerable<MenuItemViewModel> CreateChildren()
    {
        if (_mapRouteSimulationService.IsFeatureEnabled)
        {
            yield return new MapContextMenuItem(_uiContext, Resources.Map_SetDemoLocation, CreateCommand(UserAction.Map_SetDemoLocation, SetDemoLocation));
            yield return new MapContextMenuItem(_uiContext, Resources.Map_ResetDemoLocation, CreateCommand(UserAction.Map_ResetDemoLocation, ResetDemoLocation));
        }
    }

    private void ResetDemoLocation()
    {
        _mapRouteSimulationService.ResetLocation();
    }

    private void SetDemoLocation()
    {
        // When no right-click coordinate has been recorded, the command does nothing.
        if (_mapController.ViewpointController.RightClickCoordinate != null)
        {
            _mapRouteSimulationService.SetLocation(_mapController.ViewpointController.RightClickCoordinate.Value, 0.0);
        }
    }
}
