/*
 * Checkable demo item that turns map route simulation on and off. The route simulation service's
 * IsRouteSimEnabled flag is the source of truth: Activate copies it into IsChecked. Every change
 * to IsChecked, whether from a click or from Activate, is written back to the service.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Global.Properties;
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems.Demo;

/// <summary>
///     Demo menu item that route simulation
/// </summary>
public class MapRouteSimulationMenuItem : DemoSubMenuItem
{
    private readonly IMapRouteSimulationService _mapRouteSimulationService;

    /// <inheritdoc />
    public MapRouteSimulationMenuItem(ILogger<MapRouteSimulationMenuItem> logger,
                                      IUiContext uiContext,
                                      IMapRouteSimulationService mapRouteSimulationService)
        : base(logger, uiContext, Resources.App_DemoRouteSim, 0)
    {
        _mapRouteSimulationService = mapRouteSimulationService;

        IsCheckable = true;
    }

    /// <inheritdoc />
    public override void Activate()
    {
        // The base Activate is not called; the method only brings the check mark back in line with
        // the service.
        IsChecked = _mapRouteSimulationService.IsRouteSimEnabled;
    }

    /// <inheritdoc />
    protected override void OnIsCheckedChanged()
    {
        // The service is updated before the base notification, so anything listening already sees
        // the new simulation state.
        _mapRouteSimulationService.IsRouteSimEnabled = IsChecked;
        base.OnIsCheckedChanged();
    }

    /// <inheritdoc />
    public override void ExecuteCommand()
    {
        // A click only flips IsChecked; the override above carries the new value to the service.
        IsChecked = !IsChecked;
    }
}
