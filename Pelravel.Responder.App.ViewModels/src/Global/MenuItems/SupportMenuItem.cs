/*
 * Provides the main-menu entry that opens the support dialog and logs the press within a
 * user-action scope.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.App.ViewModels.Global.Dialogs.About;
using Pelravel.Responder.App.ViewModels.Global.Properties;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems;

public class SupportMenuItem : MainMenuItemViewModel
{
    public SupportMenuItem(
        ILogger<SupportMenuItem> logger,
        IUiContext uiContext)
        : base(logger, uiContext, Resources.App_AboutSupportHeader)
    {
    }

    public override void ExecuteCommand()
    {
        ShowSupportDialog();
    }

    private void ShowSupportDialog()
    {
        using IDisposable actionScope = BeginUserActionScope(UserAction.ViewSupport);
        // Logged inside the scope, which is disposed when the method returns, after the dialog's
        // Show call.
        _logger.LogInformation("User pressed support button");
        // Because of the null-conditional call, nothing is shown when the context has no dialog
        // service.
        _uiContext.DialogService?.Show<SupportDialogViewModel>();
    }
}
