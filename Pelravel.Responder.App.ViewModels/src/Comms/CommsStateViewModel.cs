/*
 * Mirrors a comms status manager's status and disconnect time into bindable properties, and offers
 * a command to re-authenticate while the status is not authenticated. Each status change from the
 * manager is dispatched through the UI context, and the manager's DisconnectedAt and converted
 * status are then copied in. A real state change refreshes NotAuthenticated, re-evaluates the
 * command and raises StateChanged. A failed re-authentication shows a toast if the user is still
 * logged in, or otherwise hands the error to the login state manager. Dispose detaches from the
 * manager's event.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.ViewModels;
using Pelravel.Responder.Infrastructure.ViewModels.Comms;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Comms;

/// <inheritdoc cref="ICommsStateViewModel" />
public class CommsStateViewModel : LoggingBaseViewModel, ICommsStateViewModel, IDisposable
{
    private readonly IUiContext _uiContext;
    private readonly ICommsStatusManager _commsStateManager;
    private readonly ILoginManager _loginManager;
    private readonly ILoginViewModelStateManager _loginStateManager;
    private CommsState _state;
    private DateTimeOffset? _disconnectedAt;
    private ActionCommand? _authenticateCommand;

    /// <inheritdoc />
    public event EventHandler? StateChanged;

    /// <summary>
    /// Constructs a new CommsStateViewModel.
    /// </summary>
    /// <param name="logger">The logger this view model should use.</param>
    /// <param name="uiContext">The UI context.</param>
    /// <param name="commsStateManager">The browser comms state manager.</param>
    /// <param name="loginManager">The login manager.</param>
    /// <param name="loginStateManager">The login view model state manager.</param>
    public CommsStateViewModel(ILogger<CommsStateViewModel> logger,
        IUiContext uiContext,
        ICommsStatusManager commsStateManager,
        ILoginManager loginManager,
        ILoginViewModelStateManager loginStateManager) : base(logger)
    {
        _uiContext = uiContext;

        _commsStateManager = commsStateManager;
        _loginManager = loginManager;
        _loginStateManager = loginStateManager;
        _commsStateManager.StatusChanged += CommsStateManagerOnStatusChanged;

        // Initial sync, run directly rather than dispatched, so the properties match the manager
        // before any event arrives.
        UpdateState();
    }

    /// <inheritdoc />
    public CommsState State
    {
        get => _state;
        private set
        {
            if (SetProperty(ref _state, value))
            {
                // NotAuthenticated is derived from State and has no setter, so its notification
                // must be raised here.
                RaisePropertyChanged(nameof(NotAuthenticated));
                AuthenticateCommand.RaiseCanExecuteChanged();
                // Raised only when SetProperty reports a different value, and after the property
                // notifications.
                StateChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <inheritdoc />
    public DateTimeOffset? DisconnectedAt
    {
        get => _disconnectedAt;
        private set => SetProperty(ref _disconnectedAt, value);
    }

    /// <inheritdoc />
    public bool NotAuthenticated => State == CommsState.NotAuthenticated;

    /// <inheritdoc />
    public ActionCommand AuthenticateCommand => _authenticateCommand ??= new ActionCommand(Authenticate, () => NotAuthenticated);

    /// <summary>
    /// Only reachable through AuthenticateCommand, whose can-execute predicate allows it only while
    /// NotAuthenticated.
    /// </summary>
    private async void Authenticate()
    {
        using var _ = BeginUserActionScope(UserAction.CustomSettingsButton);

        _logger.LogInformation("Re-Authenticating user credentials");
        // A null error means re-authentication succeeded, and nothing more is done.
        var nullableError = (await _loginManager.ReAuthenticateAsync(BrowserType.Embedded)).ToLoginError();
        if (nullableError != null)
        {
            if (_loginManager.State.IsLoggedIn())
            {
                _uiContext.ToastNotificationService.ShowError(nullableError.ToFormattedErrorMessage());
            }
            else
            {
                _loginStateManager.Error = nullableError;
            }
        }
    }

    private void CommsStateManagerOnStatusChanged(object? sender, CommsStatusChange e)
    {
        // Routes the update through the dispatch service, so property changes and StateChanged are
        // raised from there.
        _uiContext.DispatchService.InvokeAsync(UpdateState);
    }

    private void UpdateState()
    {
        // Set before State, so handlers of StateChanged read the disconnect time for the new
        // state.
        DisconnectedAt = _commsStateManager.DisconnectedAt;
        // ToCommsState throws ArgumentOutOfRangeException for a status outside the four mapped
        // values.
        State = _commsStateManager.Status.ToCommsState();
    }

    #region IDisposable Pattern

    /// <inheritdoc />
    public void Dispose()
    {
        // Without this, the manager would keep calling into this instance and keep it referenced
        // after disposal.
        _commsStateManager.StatusChanged -= CommsStateManagerOnStatusChanged;
        _logger.LogInformation("Disposed CommsStateViewModel");
    }
    #endregion
}
