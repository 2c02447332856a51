/*
 * Dev-tools item that triggers the inactivity timeout on demand. The click calls ForceInactivity
 * on the inactivity detection service, so whatever that service does after an idle period happens
 * at once.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Global.Properties;
using Pelravel.Responder.Core.Login.Inactivity;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems.DevTools;

/// <summary>
/// Menu item capable of invoking an inactivity timeout
/// </summary>
public class TimeoutSessionMenuItem : DevToolsSubMenuItem
{
    private readonly IInactivityDetectionService _detectionService;

    /// <inheritdoc />
    public TimeoutSessionMenuItem(
        ILogger<TimeoutSessionMenuItem> logger,
        IUiContext uiContext,
        IInactivityDetectionService detectionService)
        : base(logger, uiContext, Resources.App_TimeoutSessionMenuItem)
    {
        _detectionService = detectionService;
    }

    /// <inheritdoc />
    public override void ExecuteCommand()
    {
        // No confirmation or session check happens here; the service alone decides what forcing
        // inactivity does.
        _detectionService.ForceInactivity();
    }
}
