/*
 * A book-off menu action whose command is enabled only while the current CAD session state is
 * Available. Running the command shows a three-button confirmation dialog, and the two book-off
 * buttons start an unawaited async book-off that either keeps the unit active or does not. A
 * failed result or an unexpected exception shows an error dialog under the same dialog tag, while
 * cancellation is only logged. The constructor subscribes to the session's state-change event and
 * Destroy unsubscribes, so Destroy must be called to release the action.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Cad;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;

namespace Pelravel.Responder.Cad.ViewModels.Dialogs;

public class CadBookOffAction : MenuItemViewModel, ICadBookOffAction {
    private readonly IUiContext _uiContext;
    private readonly IFeatureShortcutService _featureShortcutService;
    /// <summary>
    /// The session object is captured once at construction, but CadState and Session are read from
    /// it on each use, so later changes are seen.
    /// </summary>
    private readonly Services.Models.ICadCurrentSession _currentSession;

    public CadBookOffAction(ILogger<CadBookOffAction> logger, IUiContext uiContext, ICadService cadService, IFeatureShortcutService featureShortcutService)
        : base(logger, Properties.Resources.Cad_BookOffMenuItem) {
        _uiContext = uiContext;
        _featureShortcutService = featureShortcutService;
        _currentSession = cadService.CurrentSession;
        // CanBookOff is the can-execute predicate, and it is re-queried whenever OnCadStateChanged
        // raises CanExecuteChanged.
        base.Command = new ActionCommand(ConfirmBookOff, CanBookOff);

        // While subscribed, the session holds a reference to this action until Destroy removes the
        // handler.
        _currentSession.CadStateChanged += OnCadStateChanged;
    }

    public override string ShortcutLabel {
        get { return _featureShortcutService.GetShortcut(Shortcut.BookOffCad); }
    }

    /// <summary>
    /// Any state other than CadState.Available disables the menu item.
    /// </summary>
    public bool CanBookOff() {
        return _currentSession.CadState == CadState.Available;
    }

    public void ConfirmBookOff() {
        var btnBookOffKeepActive = new MessageDialogButton(
            Properties.Resources.Cad_BookOffKeepActiveBtn,
            BookOffKeepActive,
            MessageButtonStyle.Secondary
        );
        var btnBookOff = new MessageDialogButton(
            Properties.Resources.Cad_BookOffBtn,
            BookOff,
            MessageButtonStyle.Secondary
        );
        var btnCancel = MessageDialogButton.CancelButton(Properties.Resources.Cad_BookOffCancelBtn);
        // The same "CadDialogTag" is used by ShowErrorDialog, so the confirmation and error
        // dialogs share one tag.
        _uiContext.DialogService.ShowMessage(
            Properties.Resources.Cad_BookOffDialogTitle,
            Properties.Resources.Cad_BookOffDialogContent,
            new[] { btnCancel, btnBookOffKeepActive, btnBookOff },
            tag: "CadDialogTag"
        );
    }

    private void BookOffKeepActive() {
        FireAndForgetBookOff(true);
    }

    private void BookOff() {
        FireAndForgetBookOff(false);
    }

    /// <summary>
    /// The returned Task is discarded, so the button callback returns at once; BookOffAsync handles
    /// its own exceptions because no caller observes them.
    /// </summary>
    private void FireAndForgetBookOff(bool keepUnitActive) {
        BookOffAsync(keepUnitActive);
    }

    private async Task BookOffAsync(bool keepUnitActive) {
        // The scope tags log entries written in this method with the book-off user action until
        // the method returns, including after the await.
        using var scope = _logger.NewScope(s => s.UserAction(UserAction.CadUnitBookOff));
        _logger.LogInformation("User pressed book off CAD button");
        // Session is read once; if it is null, a warning is logged and no dialog is shown.
        var session = _currentSession.Session;
        try {
            if (session != null) {
                var bookOffResult = await session.BookOffAsync(keepUnitActive);
                // An unsuccessful result shows its DisplayError text and ends the user action as a
                // warning, not a failure.
                if (!bookOffResult.Success) {
                    ShowErrorDialog(bookOffResult.DisplayError());
                    _logger.LogEndUserActionWarning("User notified of error booking off CAD");
                }
                else
                    _logger.LogEndUserActionSuccess("User successfully booked off CAD");
            }
            else
                _logger.LogEndUserActionWarning("User tried to book off CAD but session was null");
        }
        catch (TaskCanceledException e) {
            // Cancellation is logged as a failure but, unlike the general catch below, shows no
            // dialog.
            _logger.LogEndUserActionFailure(e, "Book off CAD cancelled");
        }
        catch (Exception e) {
            ShowErrorDialog(Properties.Resources.CAD_UnexpectedBookOffError);
            _logger.LogEndUserActionFailure(e, "User failed to book off CAD");
        }
    }

    private void ShowErrorDialog(string message) {
        var btnOk = MessageDialogButton.DefaultButton(Properties.Resources.Cad_BookOffErrorDialogConfirm);
        _uiContext.DialogService.ShowMessage(
            Properties.Resources.Cad_BookOffErrorDialogTitle,
            message,
            new[] { btnOk },
            tag: "CadDialogTag"
        );
    }

    private void OnCadStateChanged(object source, CadState status) {
        // The status argument is ignored because CanBookOff rereads the state; the refresh is
        // posted through the dispatch service, and Command?. skips it when no command is set.
        _uiContext.DispatchService.InvokeAsync(() => Command?.RaiseCanExecuteChanged());
    }

    public override void Destroy() {
        base.Destroy();
        // After unsubscribing, later state changes no longer reach this destroyed action.
        _currentSession.CadStateChanged -= OnCadStateChanged;
    }

    /// <summary>
    /// The explicit interface implementation exposes the base Command property to ICadBookOffAction
    /// callers.
    /// </summary>
    ActionCommand ICadBookOffAction.Command {
        get => Command;
    }
}
