/*
 * Turns the current dispatch session's state and the CAD feature flag into bindable flags, a busy
 * title and a book-on command for the UI. Session and feature events are queued through the
 * context's dispatch service into RefreshState. RefreshState recomputes every property,
 * re-evaluates the command and raises StateChanged for listeners such as map layers. When a
 * book-on attempt has failed, it offers either a retry toast or, for a session conflict, a dialog
 * that removes the previous session.
 */
using System;
using System.Windows.Input;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Cad.Services.Cad;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;

namespace Pelravel.Responder.Cad.ViewModels.Notification;

public class CadBookOnStateViewModel : ViewModelBase, ICadBookOnStateViewModel
{
    public event EventHandler StateChanged;
    
    /// <summary>
    /// Key shared by the failure toast and RefreshState, so each refresh closes any earlier failure
    /// toast before a new one may be shown.
    /// </summary>
    private const string BookOnFailKey = "BookOnFailKey";
    
    private readonly IUiContext _context;
    private readonly ICadCurrentSession _currentSession;
    private readonly IFeatureService _featureService;

    private string _title;
    private bool _isBusy;
    private bool _canBookOn;
    private bool _isBookedOn;
    
    private ActionCommand _bookOnCommand;

    public CadBookOnStateViewModel(IUiContext context, ICadService cadService, IFeatureService featureService)
    {
        _context = context;
        _currentSession = cadService.CurrentSession;
        _featureService = featureService;
        _currentSession.CadStateChanged += CurrentSessionOnCadStateChanged; 
        _featureService.FeaturesUpdated += FeatureServiceOnFeaturesUpdated;
        // Computes the initial state synchronously, so bindings read correct values before any
        // event arrives.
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
    /// Created lazily and enabled only while CanBookOn holds. The predicate is a lambda, so the
    /// command only learns of a change when RefreshState calls RaiseCanExecuteChanged.
    /// </summary>
    public ActionCommand BookOnCommand => _bookOnCommand ??= new ActionCommand(BookOn, () => CanBookOn);

    public void BookOn()
    {
        _context.ShowBookOnDialog();
    }

    private void CurrentSessionOnCadStateChanged(object sender, CadState e)
    {
        // The refresh is queued on the context's dispatch service rather than run on the thread
        // that raised the event.
        _context.DispatchService.InvokeAsync(RefreshState);
    }

    private void FeatureServiceOnFeaturesUpdated(object sender, EventArgs e)
    {
        _context.DispatchService.InvokeAsync(RefreshState);
    }

    private void RefreshState()
    {
        _context.ToastNotificationService.CloseAllWithKeyAsync(BookOnFailKey);
        if (_featureService.IsCadEnabled())
        {
            UpdateFromCurrentSession();
        }
        else
        {
            SetUnavailable();
        }

        // Both notifications come after all properties are set, so StateChanged listeners read the
        // final IsBookedOn.
        BookOnCommand.RaiseCanExecuteChanged();
        StateChanged?.Invoke(this, EventArgs.Empty);
    }

    private void UpdateFromCurrentSession()
    {
        // Each state sets all four properties, so nothing from a previous state lingers. Only
        // NotAuthenticated allows booking on and may report a failure from the session's last
        // result.
        switch (_currentSession.CadState)
        {
            case CadState.StartupAuthInFlight:
                CanBookOn = false;
                IsBookedOn = false;
                IsBusy = true;
                Title = Resources.Cad_BookOnTransitionTitle;
                break;
                
            case CadState.ShutdownAuthInFlight:
                CanBookOn = false;
                IsBookedOn = false;
                IsBusy = true;
                Title = Resources.Cad_BookOffTransitionTitle;
                break;

            case CadState.Authenticated:
                CanBookOn = false;
                IsBookedOn = true;
                IsBusy = false;
                Title = null;
                break;

            case CadState.NotAuthenticated:
                CanBookOn = true;
                IsBookedOn = false;
                IsBusy = false;
                Title = null;
                ShowErrorIfFailed();
                break;
            
            case CadState.Disabled:
                SetUnavailable();
                break;

            default:
                // A state not listed here throws out of RefreshState before the command and
                // StateChanged are refreshed.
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
        CadResult lastResult = _currentSession.GetLastResult();
        CadBookOnParams bookParams = _currentSession.BookOnParams;
        // A null or successful last result shows nothing.
        if (lastResult is { Success: false })
        {
            // A conflict goes to the removal dialog only when the last attempt did not already ask
            // to remove the previous session. A conflict after such a request falls through to the
            // plain retry toast, so the dialog is not offered again.
            if (lastResult.ErrorCode == ApiErrorErrorCode.SESSION_CONFLICT && !bookParams.RemovePreviousSession)
            {
                ShowConflictMessage(lastResult.Message);
            }
            else
            {
                ShowErrorToast(lastResult.DisplayError());
            }
        }
    }

    private void ShowErrorToast(string message)
    {
        // Retry closes the toast before starting RetryBookOnAsync, which is not awaited. A null
        // message falls back to the default error text.
        ToastNotificationButton button = new ToastNotificationButton(Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources.Infrastructure_Retry, (t) =>
        {
            t.Close();
            _currentSession.RetryBookOnAsync();
        });
        _context.ToastNotificationService.ShowError(message ?? Resources.Cad_DefaultErrorMessage, new ToastConfig
        {
            Button = button,
            Key = BookOnFailKey,
            GroupKey = "cad"
        });
    }

    private void ShowConflictMessage(string message)
    {
        var removeAndRetry = MessageDialogButton.DefaultButton(Resources.Cad_BookOnRemovePreviousSession, () =>
        {
            _currentSession.RetryBookOnAndRemovePreviousSessionAsync();
        });
        var cancel = MessageDialogButton.CancelButton(Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources.Infrastructure_Cancel, null);

        // The server message comes first, then a blank line and the prompt about removing the
        // previous session. Cancel has no action, and the default button retries with removal.
        string retryMessage = $"{message}\n\n{Resources.Cad_BookOnRetryRemoveSessionMessage}";
        _context.DialogService.ShowMessage(Resources.Cad_BookOnErrorDialogTitle,
            retryMessage,
            new[] { cancel, removeAndRetry });
    }
}
