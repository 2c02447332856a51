/*
 * Tracks the connection status reported by the comms status manager as a view-model state,
 * together with the time the connection was lost. It also offers a command that retries sign-in
 * when the status asks for authentication. Status change events are marshalled onto the UI
 * dispatcher before the state is read. Each real state change refreshes NotAuthenticated and the
 * command's CanExecute, and raises the StateChanged event that other view models, such as the
 * offline banner, listen to.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Global.Properties;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.ViewModels.Comms;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;

namespace Pelravel.Responder.App.ViewModels.Global.Comms;

public static class CommsStateExtensions
{
    /// <summary>
    /// Maps each status one to one; an unknown value throws instead of falling back to any state.
    /// </summary>
    public static CommsState ToCommsState(this CommsStatus status)
    {
        return status switch
        {
            CommsStatus.NotLoggedIn => CommsState.None,
            CommsStatus.Connected => CommsState.Connected,
            CommsStatus.ConnectionFailing => CommsState.Disconnected,
            CommsStatus.AuthenticationFailing => CommsState.NotAuthenticated,
            _ => throw new ArgumentOutOfRangeException(nameof(status), status, null)
        };
    }
}

public class CommsStateViewModel : BaseLoggingViewModel,
    ICommsStateViewModel, IDisposable
{
    private readonly ICommsStatusManager _commsStateManager;
    private readonly ILoginManager _loginManager;
    private readonly ILoginViewModelStateManager _loginStateManager;
    private ActionCommandBase _authenticateCommand;
    private CommsState _state;
    private DateTimeOffset? _disconnectedAt;

    public CommsStateViewModel(ILogger<CommsStateViewModel> logger,
        IUiContext uiContext,
        ICommsStatusManager commsStateManager,
        ILoginManager loginManager,
        ILoginViewModelStateManager loginStateManager) : base(logger, uiContext)
    {
        _commsStateManager = commsStateManager;
        _loginManager = loginManager;
        _loginStateManager = loginStateManager;

        _commsStateManager.StatusChanged += CommsStateManagerOnStatusChanged;
        // Reads the current status once, so the state is correct before any change event arrives.
        UpdateState();
    }

    public event EventHandler StateChanged;

    public CommsState State
    {
        get => _state;
        private set
        {
            // Only a real change notifies, so repeated status events with the same value raise
            // nothing.
            if (SetProperty(ref _state, value))
            {
                RaisePropertyChanged(nameof(NotAuthenticated));
                _authenticateCommand?.RaiseCanExecuteChanged();
                StateChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public DateTimeOffset? DisconnectedAt
    {
        get => _disconnectedAt;
        private set => SetProperty(ref _disconnectedAt, value);
    }

    public bool NotAuthenticated => State == CommsState.NotAuthenticated;

    /// <summary>
    /// Created once on first read. It can only execute while the state is NotAuthenticated, and
    /// the State setter re-evaluates that.
    /// </summary>
    public ICommand AuthenticateCommand =>
        _authenticateCommand ?? (_authenticateCommand = CreateCommand(UserAction.CommsStateViewModelAuthenticate,
            AuthenticateAsync, () => NotAuthenticated));

    private async Task AuthenticateAsync()
    {
        using var _ = BeginUserActionScope(UserAction.CommsStateViewModelAuthenticate);
        _logger.LogInformation("Re-Authenticating user credentials");

        var error = (await _loginManager.ReAuthenticateAsync(BrowserType.Internal)).ToLoginError();
        if (error != null)
        {
            // While the user is still signed in, a failed re-authentication is shown as an error
            // toast. Otherwise the error is stored on the login state manager.
            if (_loginManager.State.IsLoggedIn())
            {
                _uiContext.ToastNotificationService.ShowError(error.ToFormattedErrorMessage());
            }
            else
            {
                _loginStateManager.Error = error;
            }
        }
    }

    private void CommsStateManagerOnStatusChanged(object sender, CommsStatusChange e)
    {
        // The read and the property updates are queued on the dispatcher so they always run there.
        // The returned task is not awaited.
        _ = _uiContext.DispatchService.InvokeAsync(UpdateState);
    }

    private void UpdateState()
    {
        // DisconnectedAt is set before State, so StateChanged listeners that read DisconnectedAt
        // see the time belonging to the new state.
        DisconnectedAt = _commsStateManager.DisconnectedAt;
        State = _commsStateManager.Status.ToCommsState();
    }

    public void Dispose()
    {
        _commsStateManager.StatusChanged -= CommsStateManagerOnStatusChanged;
        _logger.LogInformation($"Disposed {nameof(CommsStateViewModel)}");
    }
}
