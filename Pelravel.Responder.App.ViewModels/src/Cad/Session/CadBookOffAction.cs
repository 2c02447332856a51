/*
 * Provides the CAD book-off menu item, whose command is enabled only while the session's CAD state
 * is AwaitingBookOff. Running the command asks the user to cancel, book off keeping the unit
 * active, or book off fully. Either book-off button starts BookOffAsync without awaiting it, and
 * that method reports a failed result or an unexpected exception in an error dialog.
 * CadStateChanged re-evaluates the command's can-execute on the UI dispatcher, and Destroy removes
 * that subscription.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Cad;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Models.Session;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.App.ViewModels.Cad.Properties;

namespace Pelravel.Responder.App.ViewModels.Cad.Session;

public class CadBookOffAction : MenuItemViewModel, ICadBookOffAction
{
    private readonly IFeatureShortcutService _featureShortcutService;

    private readonly ICadCurrentSession _currentSession;

    public CadBookOffAction(ILogger<CadBookOffAction> logger, IUiContext uiContext, ICadService cadService, IFeatureShortcutService featureShortcutService) : base(logger, uiContext, Resources.Cad_BookOffMenuItem)
    {
        _featureShortcutService = featureShortcutService;
        _currentSession = cadService.CurrentSession;
        // CanBookOff is the can-execute check, and OnCadStateChanged asks the command to re-run it
        // whenever the CAD state changes.
        Command = CreateCommand(UserAction.CadBookOff, ConfirmBookOff, CanBookOff, false);
        _currentSession.CadStateChanged += OnCadStateChanged;
    }
    ActionCommandBase? ICadBookOffAction.Command => Command;
    public override string? ShortcutLabel => _featureShortcutService.GetShortcut(Shortcut.CadEndSession);
    public bool CanBookOff()
    {
        return _currentSession.CadState == CadState.BookedOn;
    }
    public void ConfirmBookOff()
    {
        var keepActiveButton = new MessageDialogButton(Resources.Cad_BookOffKeepActiveBtn, BookOffKeepActive, MessageButtonStyle.Secondary);
        var bookOffButton = new MessageDialogButton(Resources.Cad_BookOffBtn, BookOff, MessageButtonStyle.Secondary);
        var cancelButton = MessageDialogButton.CancelButton(Resources.Cad_BookOffCancelBtn);
        // Buttons are passed in array order: cancel, keep active, then full book off; the two
        // book-off buttons differ only in the keepUnitActive flag they pass on.
        _uiContext.ShowCadMessage(Resources.Cad_BookOffDialogTitle, Resources.Cad_BookOffDialogContent, new[]
        {
            cancelButton,
            keepActiveButton,
            bookOffButton
        },MessageDialogIcon.None);
    }
    private void BookOffKeepActive()
    {
        FireAndForgetBookOff(true);
    }
    private void BookOff()
    {
        FireAndForgetBookOff(false);
    }
    /// <summary>
    /// The task is discarded because BookOffAsync handles every exception itself and reports errors
    /// through a dialog.
    /// </summary>
    private void FireAndForgetBookOff(bool keepUnitActive)
    {
        _ = BookOffAsync(keepUnitActive);
    }
    private async Task BookOffAsync(bool keepUnitActive)
    {
        _logger.LogInformation("User pressed book off CAD button");
        // The session is read once, so the book-off uses the session that existed when the button
        // was pressed.
        var session = _currentSession.Session;
        try
        {
            if (session != null)
            {
                // ConfigureAwait(true) keeps the continuation on the captured context, where the
                // error dialog is then shown.
                var result = await session.BookOffAsync(keepUnitActive).ConfigureAwait(true);
                if (!result.Success)
                {
                    ShowErrorDialog(result.ToErrorMessage(true));
                    _logger.LogEndUserActionWarning("User notified of error booking off CAD");
                    return;
                }
                _logger.LogEndUserActionSuccess("User successfully booked off CAD");
            }
            else
            {
                // No dialog is shown in this case; the attempt is only logged as a warning.
                _logger.LogEndUserActionWarning("User tried to book off CAD but session was null");
            }
        }
        catch (TaskCanceledException tce)
        {
            _logger.LogEndUserActionFailure(tce, "Book off CAD cancelled");
        }
        catch (Exception e)
        {
            ShowErrorDialog(Resources.CAD_UnexpectedBookOffError);
            _logger.LogEndUserActionFailure(e, "User failed to book off CAD");
        }
    }
    private void ShowErrorDialog(string message)
    {
        var dismissButton = MessageDialogButton.DefaultButton(Resources.Cad_BookOffErrorDialogConfirm);
        _uiContext.ShowCadMessage(Resources.Cad_BookOffErrorDialogTitle, message, new[] { dismissButton }, MessageDialogIcon.None);
    }
    private void OnCadStateChanged(object? source, CadState status)
    {
        _uiContext.DispatchService.InvokeAsync(() => Command?.RaiseCanExecuteChanged());
    }
    public override void Destroy()
    {
        // Base teardown runs first, then the CAD state subscription from the constructor is
        // removed.
        base.Destroy();
        _currentSession.CadStateChanged -= OnCadStateChanged;
    }
}
