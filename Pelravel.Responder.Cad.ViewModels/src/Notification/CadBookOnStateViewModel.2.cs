/*
 * Turns the CAD session's book-on state and the CAD feature flag into bindable properties, a
 * book-on command and a StateChanged event, and surfaces failed book-on attempts. Session state
 * changes and feature updates both queue RefreshState through the context's dispatch service.
 * RefreshState first closes any earlier failure toast, then either maps the session state onto the
 * four properties or marks everything unavailable. When the session settles in BookedOff with a
 * failed last result, it shows either a session-conflict dialog or a retry toast.
 */
using Pelravel.Responder.Cad.Services.Cad;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Props = Pelravel.Responder.Cad.ViewModels.Properties.Resources;
using InfraProps = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources;
using System;

namespace Pelravel.Responder.Cad.ViewModels.Notification;

public class CadBookOnStateViewModel : ViewModelBase, ICadBookOnStateViewModel
{
    /// <summary>
    /// Tags the failure toast so RefreshState can close it on the next refresh.
    /// </summary>
    private const string BookOnFailKey = "BookOnFailKey";

    private readonly IUiContext _context;
    private readonly ICadCurrentSession _currentSession;
    private readonly IFeatureService _featureService;

    private string _title;
    private bool _isBusy;
    private bool _canBookOn;
    private bool _isBookedOn;

    public event EventHandler StateChanged;

    private ActionCommand _bookOnCommand;

    /// <summary>
    /// Subscribes to both sources before the first RefreshState, so the initial state is computed
    /// right away and any later change triggers a recompute.
    /// </summary>
    public CadBookOnStateViewModel(IUiContext context, ICadService cadService, IFeatureService featureService)
    {
        _context = context;
        _currentSession = cadService.CurrentSession;
        _featureService = featureService;
        _currentSession.CadStateChanged += CurrentSessionOnCadStateChanged;
        _featureService.FeaturesUpdated += FeatureServiceOnFeaturesUpdated;
        RefreshState();
    }

    public string Title
    {
        get => _title;
        private set => SetProperty(ref _title, value);
    }

    public bool IsBusy
    {
        get => _isBusy;
        private set => SetProperty(ref _isBusy, value);
    }

    public bool CanBookOn
    {
        get => _canBookOn;
        private set => SetProperty(ref _canBookOn, value);
    }

    public bool IsBookedOn
    {
        get => _isBookedOn;
        private set => SetProperty(ref _isBookedOn, value);
    }

    /// <summary>
    /// Created on first access; its can-execute reads CanBookOn live, which is why RefreshState
    /// raises CanExecuteChanged only after the properties are updated.
    /// </summary>
    public ActionCommand BookOnCommand =>
        _bookOnCommand ??
        (_bookOnCommand = new ActionCommand(BookOn, () => CanBookOn));

    public void BookOn() => _context.ShowBookOnDialog();

    /// <summary>
    /// Queues RefreshState through the dispatch service rather than running it inside the session's
    /// event.
    /// </summary>
    private void CurrentSessionOnCadStateChanged(object sender, CadState e) =>
        _context.DispatchService.InvokeAsync(RefreshState);

    private void FeatureServiceOnFeaturesUpdated(object sender, EventArgs e) => _context.DispatchService.InvokeAsync(RefreshState);

    private void RefreshState()
    {
        // Closing the old toast first means a stale error disappears on every refresh; a
        // still-failed BookedOff state shows a fresh one.
        _context.ToastNotificationService.CloseAllWithKeyAsync(BookOnFailKey);

        if (_featureService.IsCadEnabled())
        {
            UpdateFromCurrentSession();
        }
        else
        {
            SetUnavailable();
        }

        ((ActionCommandBase)BookOnCommand).RaiseCanExecuteChanged();
        // Raised last, so listeners see all four properties and the command state already settled.
        StateChanged?.Invoke(this, EventArgs.Empty);
    }

    private void UpdateFromCurrentSession()
    {
        // Each of the five known states sets all four properties; any other value throws
        // ArgumentOutOfRangeException.
        switch (_currentSession.CadState)
        {
            case CadState.BookingOn:
                CanBookOn = false;
                IsBookedOn = false;
                IsBusy = true;
                Title = Props.Cad_BookOnTransitionTitle;
                break;
            case CadState.BookingOff:
                CanBookOn = false;
                IsBookedOn = false;
                IsBusy = true;
                Title = Props.Cad_BookOffTransitionTitle;
                break;
            case CadState.BookedOn:
                CanBookOn = false;
                IsBookedOn = true;
                IsBusy = false;
                Title = null;
                break;
            case CadState.BookedOff:
                CanBookOn = true;
                IsBookedOn = false;
                IsBusy = false;
                Title = null;
                // Only BookedOff looks at the last result, so a failed book-on is reported once
                // the session has fallen back to booked off.
                ShowErrorIfFailed();
                break;
            case CadState.Unavailable:
                SetUnavailable();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void SetUnavailable()
    {
        CanBookOn = false;
        IsBookedOn = false;
        IsBusy = false;
        Title = null;
    }

    private void ShowErrorIfFailed()
    {
        var result = _currentSession.GetLastResult();
        var @params = _currentSession.BookOnParams;

        // A null result or a successful one shows nothing.
        if (result is { Success: false })
        {
            // A session conflict offers removal of the previous session only if that was not
            // already requested. For example, a conflict with RemovePreviousSession false opens
            // the dialog. The same conflict with it true, or any other error code, shows the retry
            // toast.
            if (result.ErrorCode == ApiErrorErrorCode._SessionConflict && !@params.RemovePreviousSession)
            {
                ShowConflictMessage(result.Message);
            }
            else
            {
                ShowErrorToast(result.DisplayError());
            }
        }
    }

    private void ShowErrorToast(string message)
    {
        var button = new ToastNotificationButton(InfraProps.Infrastructure_Retry, t =>
        {
            t.Close();
            _currentSession.RetryBookOnAsync();
        });
        // A null message falls back to the default error text; the toast carries the shared key
        // and the "cad" group.
        _context.ToastNotificationService.ShowError(message ?? Props.Cad_DefaultErrorMessage, new ToastConfig
        {
            Button = button,
            Key = BookOnFailKey,
            GroupKey = "cad",
        });
    }

    private void ShowConflictMessage(string message)
    {
        // The default button retries while removing the previous session; Cancel gets a null
        // action.
        var sessionRemoveButton = MessageDialogButton.DefaultButton(Props.Cad_BookOnRemovePreviousSession, () =>
        {
            _currentSession.RetryBookOnAndRemovePreviousSessionAsync();
        });
        var cancelButton = MessageDialogButton.CancelButton(InfraProps.Infrastructure_Cancel, null);

        // The dialog shows the session's message, a blank line, then the prompt to retry with
        // removal.
        var retryMessage = $"{message}\n\n{Props.Cad_BookOnRetryRemoveSessionMessage}";
        _context.DialogService.ShowMessage(Props.Cad_BookOnErrorDialogTitle, retryMessage,
            new MessageDialogButton[] { cancelButton, sessionRemoveButton });
    }
}
