/*
 * Dev tools command that calls ForceInactivity on the inactivity detection service directly on
 * click, with no session wrapper or async step.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Properties;
using Pelravel.Responder.Core.Login.Inactivity;

namespace Pelravel.Responder.App.ViewModels.MenuItems.DevTools;

public class TimeoutSessionMenuItem : DevToolsSubMenuItem
{
    private readonly IInactivityDetectionService _detectionService;

    public TimeoutSessionMenuItem(ILogger<TimeoutSessionMenuItem> logger, IInactivityDetectionService detectionService) : base(logger, Resources.App_TimeoutSessionMenuItem)
    {
        _detectionService = detectionService;
    }

    public override void ExecuteCommand()
    {
        _detectionService.ForceInactivity();
    }
}
