using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Update;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using ILoginManager = Pelravel.Responder.Core.Login.Login.ILoginManager;

namespace Pelravel.Responder.Core.Login.ViewModels.Update;

/// <summary>
/// View model for the app update
/// </summary>
public class AppUpdateViewModel : ViewModelBase, IAppUpdateViewModel, IDisposable
{
    private readonly ILogger<AppUpdateViewModel> _logger;
    private readonly IUiContext _uiContext;
    private readonly IUpdateService _updateService;
    private readonly ILoginManager _loginManager;
    
    private IUpdateStatus _status;
    private bool _isChecking;
    private bool _isUpdating;
    private int _updatePercentage;
    private AsyncActionCommand _checkForUpdatesCommand;
    private AsyncActionCommand _shutdownAndUpdateCommand;

    /// <summary>
    /// Initializes a new instance of the <see cref="AppUpdateViewModel"/> class.
    /// </summary>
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
        
        _updateService.LastStatusUpdated += UpdateServiceOnLastStatusUpdated;
        _updateService.IsCheckingChanged += UpdateServiceOnIsCheckingUpdated;
        _updateService.IsUpdatingChanged += UpdateServiceOnIsUpdatingChanged;
        _status = _updateService.LastStatus;
        _isChecking = _updateService.IsChecking;
        _isUpdating = _updateService.IsUpdating;
    }
    
    /// <summary>
    /// Occurs when the state changes.
    /// </summary>
    public event EventHandler StateChanged;

    /// <summary>
    /// Gets the UpdateStatus as reported by the service
    /// </summary>
    public IUpdateStatus Status
    {
        get => _status;
        private set => SetStateProperty(ref _status, value);
    }

    /// <summary>
    /// Gets a value indicating whether an update is checking
    /// </summary>
    public bool IsChecking
    {
        get => _isChecking;
        private set => SetStateProperty(ref _isChecking, value);
    }

    /// <summary>
    /// Gets a value indicating whether an update is updating
    /// </summary>
    public bool IsUpdating
    {
        get => _isUpdating;
        set => SetStateProperty(ref _isUpdating, value);
    }

    /// <summary>
    /// Gets the update percentage as reported by the service
    /// </summary>
    public int UpdatePercentage
    {
        get => _updatePercentage;
        private set => SetProperty(ref _updatePercentage, value);
    }

    /// <summary>
    /// Gets the uri to the app installer
    /// </summary>
    public Uri AppInstallerUri => _updateService.AppInstallerUri;

    /// <summary>
    /// Gets the command to execute to check for updates
    /// </summary>
    public ICommand CheckForUpdatesCommand => _checkForUpdatesCommand ??= new AsyncActionCommand(CheckForUpdatesAsync);

    /// <summary>
    /// Gets the command to execute to shut down and update the app
    /// </summary>
    public ICommand ShutDownAndUpdateCommand => _shutdownAndUpdateCommand ??= new AsyncActionCommand(ShutdownAndUpdateAsync);
    
    /// <summary>
    /// Check for updates this the service.
    /// </summary>
    /// <returns>The task object representing the asynchronous operation.</returns>
    public async Task CheckForUpdatesAsync()
    { 
        using var scope = _logger.NewScope(s => s.UserAction(UserAction.CheckForAppUpdate));
            
        _logger.LogStartUserAction("Starting check for update user action");

        try
        {
            await _updateService.CheckStatusAsync();
            _logger.LogEndOperationSuccess("Completed check for update user action");
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error in check for update user action");
        }
    }

    /// <summary>
    /// Perform the shut down and install
    /// </summary>
    /// <returns>The task object representing the asynchronous operation.</returns>
    public async Task ShutdownAndUpdateAsync()
    {
        using var scope = _logger.NewScope(s => s.UserAction(UserAction.StartUpdateUserAction));
        
        _logger.LogStartUserAction("Starting shut down and update user action");
        
        try
        {
            await _loginManager.ShutdownAsync();
            await _updateService.TryUpdateAsync(OnUpdatePercentageChanged);
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error in update user action");
        }
    }
    
    /// <summary>
    /// Update since the app is already shutdown
    /// </summary>
    public async Task UpdateAsync()
    {
        using var scope = _logger.NewScope(s => s.UserAction(UserAction.StartUpdateUserAction));
        
        _logger.LogStartUserAction("Starting update user action");
        
        try
        {
            await _updateService.TryUpdateAsync(OnUpdatePercentageChanged);
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error in update user action");
        }
    }
    
    private void UpdateServiceOnIsUpdatingChanged(object sender, bool e)
    {
        _uiContext.DispatchService.InvokeAsync(() => IsUpdating = e);
    }

    private void UpdateServiceOnIsCheckingUpdated(object sender, bool e)
    {
        _uiContext.DispatchService.InvokeAsync(() => IsChecking = e);
    }

    private void UpdateServiceOnLastStatusUpdated(object sender, IUpdateStatus e)
    {
        _uiContext.DispatchService.InvokeAsync(() => Status = e);
    }

    private void OnUpdatePercentageChanged(int percentage)
    {
        _uiContext.DispatchService.InvokeAsync(() => UpdatePercentage = percentage);
    }
    
    private void SetStateProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
    {
        if (SetProperty(ref storage, value, propertyName))
        {
            StateChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
        _updateService.LastStatusUpdated -= UpdateServiceOnLastStatusUpdated;
        _updateService.IsCheckingChanged -= UpdateServiceOnIsCheckingUpdated;
        _updateService.IsUpdatingChanged -= UpdateServiceOnIsUpdatingChanged;
    }
}
