/*
 * Wraps the update service for the UI: mirrors its last status and its checking and updating flags
 * into bindable properties, reports install progress, and runs the check and shutdown-and-update
 * user actions under logging scopes. Service events are marshalled through the UI context's
 * dispatch service before any property changes, so setters and notifications run there. Status,
 * IsChecking and IsUpdating go through SetStateProperty, which also raises StateChanged on a real
 * change; the menu and status-bar items listen to that one event rather than to each property.
 * Dispose detaches from the service events.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Update;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Core.Login.ViewModels.Update;

public class AppUpdateViewModel : BaseViewModel, IAppUpdateViewModel, IDisposable
{
    public event EventHandler? StateChanged;

    private readonly ILogger _logger;
    private readonly IUiContext _uiContext;
    private readonly IUpdateService _updateService;
    private readonly ILoginManager _loginManager;

    private IUpdateStatus _status;
    private bool _isChecking;
    private bool _isUpdating;
    private int _updatePercentage;

    private AsyncActionCommand? _checkForUpdatesCommand;
    private AsyncActionCommand? _shutdownAndUpdateCommand;

    public AppUpdateViewModel(
        ILogger<AppUpdateViewModel> logger, 
        IUiContext uiContext,
        IUpdateService updateService, 
        ILoginManager loginManager)
    {
        _logger = logger;
        _uiContext = uiContext;
        _updateService = updateService;
        _loginManager = loginManager;

        // Handlers are attached before the current values are read, so a change arriving between
        // the two steps still reaches the properties through the dispatcher.
        _updateService.LastStatusUpdated += UpdateServiceOnLastStatusUpdated;
        _updateService.IsCheckingChanged += UpdateServiceOnIsCheckingUpdated;
        _updateService.IsUpdatingChanged += UpdateServiceOnIsUpdatingChanged;

        _status = _updateService.LastStatus;
        _isChecking = _updateService.IsChecking;
        _isUpdating = _updateService.IsUpdating;
    }

    public IUpdateStatus Status
    {
        get => _status;
        private set => SetStateProperty(ref _status, value);
    }

    public bool IsChecking
    {
        get => _isChecking;
        private set => SetStateProperty(ref _isChecking, value);
    }

    public bool IsUpdating
    {
        get => _isUpdating;
        set => SetStateProperty(ref _isUpdating, value);
    }

    public int UpdatePercentage
    {
        get => _updatePercentage;
        // Progress uses plain SetProperty, so percentage ticks notify bindings without raising
        // StateChanged.
        private set => SetProperty(ref _updatePercentage, value);
    }

    public Uri AppInstallerUri => _updateService.AppInstallerUri;

    /// <summary>
    /// Both commands are created once on first access and wrap the same public async methods that
    /// callers may also invoke directly.
    /// </summary>
    public ICommand CheckForUpdatesCommand => _checkForUpdatesCommand ??= new AsyncActionCommand(CheckForUpdatesAsync);
    public ICommand ShutDownAndUpdateCommand => _shutdownAndUpdateCommand ??= new AsyncActionCommand(ShutdownAndUpdateAsync);

    public async Task CheckForUpdatesAsync()
    {
        using var scope = _logger.NewScope(scope => scope.UserAction(UserAction.AppUpdateCheckUM));
        _logger.LogStartUserAction("Starting check for update user action");
        
        try
        {
            // Failures are logged and swallowed, so the returned task completes normally and the
            // command never sees an exception.
            await _updateService.CheckStatusAsync();
            _logger.LogEndOperationSuccess("Completed check for update user action");
        }
        catch (Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error in check for update user action");
        }
    }

    public async Task ShutdownAndUpdateAsync()
    {
        using var scope = _logger.NewScope(scope => scope.UserAction(UserAction.AppUpdateAndShutdownUM));
        _logger.LogStartUserAction("Starting shut down and update user action");
        
        try
        {
            // The login manager is shut down first; if that throws, the update is not attempted
            // and the error is only logged.
            await _loginManager.ShutdownAsync();
            await _updateService.TryUpdateAsync(OnUpdatePercentageChanged, true);
        }
        catch (Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error in update user action");
        }
    }

    public async Task UpdateAsync()
    {
        using var scope = _logger.NewScope(scope => scope.UserAction(UserAction.AppUpdateAndShutdownUM));
        _logger.LogStartUserAction("Starting update user action");
        
        try
        {
            // Same update call as ShutdownAndUpdateAsync, but without shutting down the login
            // manager first.
            await _updateService.TryUpdateAsync(OnUpdatePercentageChanged, true);
        }
        catch (Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error in update user action");
        }
    }

    private void UpdateServiceOnIsUpdatingChanged(object? sender, bool e)
    {
        // Each service event reassigns the property on the dispatcher; the change check in
        // SetStateProperty drops repeats of the same value.
        _ =_uiContext.DispatchService.InvokeAsync(() => IsUpdating = e);
    }

    private void UpdateServiceOnIsCheckingUpdated(object? sender, bool e)
    {
        _ = _uiContext.DispatchService.InvokeAsync(() => IsChecking = e);
    }

    private void UpdateServiceOnLastStatusUpdated(object? sender, IUpdateStatus e)
    {
        _ = _uiContext.DispatchService.InvokeAsync(() => Status = e);
    }

    private void OnUpdatePercentageChanged(int percentage)
    {
        // Progress values are posted without waiting, so the update call does not wait for the UI
        // to apply them.
        _ = _uiContext.DispatchService.InvokeAsync(() => UpdatePercentage = percentage);
    }

    private void SetStateProperty<T>(ref T storage, T value, [CallerMemberName] string? propertyName = null)
    {
        // StateChanged follows only when SetProperty reports a change, so identical assignments
        // raise nothing.
        if (SetProperty(ref storage, value, propertyName))
        {
            StateChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    #region IDisposable

    public void Dispose()
    {
        _updateService.LastStatusUpdated -= UpdateServiceOnLastStatusUpdated;
        _updateService.IsCheckingChanged -= UpdateServiceOnIsCheckingUpdated;
        _updateService.IsUpdatingChanged -= UpdateServiceOnIsUpdatingChanged;        
    }

    #endregion
}
