/*
 * Offers a menu action that books a unit off dispatch. The command is enabled only while the
 * current session's CAD state is Active, and each state change re-evaluates it on the UI
 * dispatcher. Invoking it asks for confirmation with cancel, book off, and book off while keeping
 * the unit active. Either book-off choice starts an asynchronous call that nobody awaits; that
 * call logs the outcome inside a user-action scope and shows an error dialog on failure. Destroy
 * removes the event subscription added in the constructor.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Cad;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Session;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;

namespace Pelravel.Responder.Cad.ViewModels.Dialogs;

public class CadBookOffAction : MenuItemViewModel, ICadBookOffAction, IDestructible
{
    private readonly IUiContext _uiContext;
    private readonly IFeatureShortcutService _featureShortcutService;
    private readonly ICadCurrentSession _currentSession;

    public CadBookOffAction(
        ILogger<CadBookOffAction> logger,
        IUiContext uiContext,
        ICadService cadService,
        IFeatureShortcutService featureShortcutService)
    : base(logger, Resources.Cad_BookOffMenuItem, hideWhenUnavailable: true)
    {
        _uiContext = uiContext;
        _featureShortcutService = featureShortcutService;

        // Kept for the object's lifetime; the subscription below on this session must be undone in
        // Destroy.
        _currentSession = cadService.CurrentSession;
        Command = new ActionCommand(ConfirmBookOff, CanBookOff);

        _currentSession.CadStateChanged += OnCadStateChanged;
    }

    public override string ShortcutLabel => _featureShortcutService.GetShortcut(Shortcut.Cad_BookOff);

    public bool CanBookOff()
    {
        return _currentSession.CadState == CadState.Active;
    }

    public void ConfirmBookOff()
    {
        MessageDialogButton keepActiveButton = new(Resources.Cad_BookOffKeepActiveBtn, BookOffKeepActive);
        MessageDialogButton bookOffButton = new(Resources.Cad_BookOffBtn, BookOff);
        MessageDialogButton cancelButton = MessageDialogButton.CancelButton(Resources.Cad_BookOffCancelBtn);

        // The buttons are passed in the order cancel, book off, keep active.
        _uiContext.DialogService.ShowMessage(
            title: Resources.Cad_BookOffDialogTitle,
            message: Resources.Cad_BookOffDialogContent,
            buttons: new[] { cancelButton, bookOffButton, keepActiveButton },
            icon: MessageDialogIcon.None,
            tag: "CadDialogTag");
    }

    private void BookOffKeepActive()
    {
        FireAndForgetBookOff(keepUnitActive: true);
    }

    private void BookOff()
    {
        FireAndForgetBookOff(keepUnitActive: false);
    }

    private void FireAndForgetBookOff(bool keepUnitActive)
    {
        // The task is discarded, so BookOffAsync has to deal with its own failures; its catch
        // blocks cover everything inside its try.
        _ = BookOffAsync(keepUnitActive);
    }

    private async Task BookOffAsync(bool keepUnitActive)
    {
        using IDisposable _ = _logger.NewScope(s => s.UserAction(UserAction.Cad_BookOff));
        _logger.LogInformation("User pressed book off CAD button");

        // Read once, so the null check and the book-off call work on the same session.
        ICadSession session = _currentSession.Session;

        try
        {
            if (session == null)
            {
                // With no session, the action ends with a warning and no dialog.
                _logger.LogEndUserActionWarning("User tried to book off CAD but session was null");
                return;
            }

            CadResult result = await session.BookOffAsync(keepUnitActive);

            if (!result.Success)
            {
                // A failed result is shown with its own error text, and the warning is logged
                // after the dialog is requested.
                ShowErrorDialog(result.DisplayError());
                _logger.LogEndUserActionWarning("User notified of error booking off CAD");
            }
            else
            {
                _logger.LogEndUserActionSuccess("User successfully booked off CAD");
            }
        }
        catch (TaskCanceledException ex)
        {
            // Cancellation is logged as a failure but shows no dialog, unlike other exceptions,
            // which get a generic error message.
            _logger.LogEndUserActionFailure(ex, "Book off CAD cancelled");
        }
        catch (Exception ex)
        {
            ShowErrorDialog(Resources.CAD_UnexpectedBookOffError);
            _logger.LogEndUserActionFailure(ex, "User failed to book off CAD");
        }
    }

    private void ShowErrorDialog(string message)
    {
        MessageDialogButton okayButton = MessageDialogButton.DefaultButton(
            buttonLabel: Resources.Cad_BookOffErrorDialogConfirm);

        _uiContext.DialogService.ShowMessage(
            title: Resources.Cad_BookOffErrorDialogTitle,
            message: message,
            buttons: new[] { okayButton },
            icon: MessageDialogIcon.None,
            tag: "CadDialogTag");
    }

    private void OnCadStateChanged(object source, CadState status)
    {
        // Re-queries CanBookOff on the UI dispatcher so the command's enabled state follows the
        // session state.
        _uiContext.DispatchService.InvokeAsync(() => Command?.RaiseCanExecuteChanged());
    }

    public override void Destroy()
    {
        base.Destroy();

        _currentSession.CadStateChanged -= OnCadStateChanged;
    }
}
