/*
 * Main-menu entry labelled with the reset-PIN text. Executing it opens ResetPinDialogViewModel
 * through the dialog service inside a logged user-action scope.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Core.Login.ViewModels.ResetPin;

public class ResetPinMenuItem(
    ILogger<ResetPinMenuItem> logger,
    IUiContext uiContext,
    IDialogService dialogService)
    : MainMenuItemViewModel(logger, uiContext, Resources.Login_ResetPin)
{
    private readonly IDialogService _dialogService = dialogService;

    public override void ExecuteCommand()
    {
        OpenResetPinDialog();
    }

    private void OpenResetPinDialog()
    {
        // The scope is disposed when the method returns, so both the log line and the dialog
        // request fall inside it.
        using var _ = BeginUserActionScope(UserAction.ResetPinMenuItem);

        _logger.LogInformation("User pressed reset PIN button");
        _dialogService?.Show<ResetPinDialogViewModel>();
    }
}
