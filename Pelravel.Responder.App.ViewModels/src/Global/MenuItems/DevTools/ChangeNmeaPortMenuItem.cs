/*
 * Adds a developer-tools entry whose only action is to show ChangeNmeaPortDialog.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.App.ViewModels.Global.Dialogs;
using Pelravel.Responder.App.ViewModels.Global.Dialogs.DevTools;
using Pelravel.Responder.App.ViewModels.Global.Properties;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems.DevTools;

public class ChangeNmeaPortMenuItem : DevToolsSubMenuItem
{
    private readonly IDialogService _dialogService;

    /// <summary>
    /// Takes no logger parameter and builds its own from the UI context's logger factory.
    /// ILogger&lt;T&gt; is covariant, so a logger typed for this class fits the base's
    /// ILogger&lt;DevToolsSubMenuItem&gt; parameter.
    /// </summary>
    public ChangeNmeaPortMenuItem(IUiContext uiContext, IDialogService dialogService)
        : base(uiContext.LoggerFactory.CreateLogger<ChangeNmeaPortMenuItem>(), uiContext, Resources.App_ChangeNmeaPortTitle)
    {
        _dialogService = dialogService;
    }

    public override void ExecuteCommand()
    {
        _dialogService.Show<ChangeNmeaPortDialog>();
    }
}
