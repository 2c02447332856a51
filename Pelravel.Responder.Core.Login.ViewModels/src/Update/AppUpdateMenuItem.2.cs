using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using IAppUpdateViewModel = Pelravel.Responder.Core.Login.ViewModels.Update.IAppUpdateViewModel;

namespace Pelravel.Responder.Core.Login.ViewModels.Update;

/// <summary>
/// Menu item used when app requests to show a notification.  Clicking on it will perform the
/// shut down and install tasks.
/// </summary>
public class AppUpdateMenuItem : MainMenuItemViewModel
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AppUpdateMenuItem"/> class.
    /// </summary>
    /// <param name="logger">The logger</param>
    /// <param name="appUpdateViewModel">View model for the app update</param>
    public AppUpdateMenuItem(ILogger<AppUpdateMenuItem> logger, IAppUpdateViewModel appUpdateViewModel) 
        : base(logger, Resources.Login_UpdateMenuItem, 1, false, false)
    {
        AppUpdateViewModel = appUpdateViewModel;
        
        UpdateState();
    }

    /// <summary>
    /// Gets the app update view model
    /// </summary>
    public IAppUpdateViewModel AppUpdateViewModel { get; }

    /// <inheritdoc />
    public override void ExecuteCommand()
    {
        AppUpdateViewModel.ShutdownAndUpdateAsync();
    }

    /// <inheritdoc />
    public override bool IsVisible => HasAlert;

    /// <inheritdoc />
    public override void Activate()
    {
        base.Activate();
        
        AppUpdateViewModel.StateChanged += AppUpdateViewModelOnStateChanged;
    }

    /// <inheritdoc />
    public override void Deactivate()
    {
        base.Deactivate();
        
        AppUpdateViewModel.StateChanged -= AppUpdateViewModelOnStateChanged;
    }

    private void AppUpdateViewModelOnStateChanged(object sender, EventArgs e)
    {
        UpdateState();
    }

    private void UpdateState()
    {
        HasAlert = AppUpdateViewModel.Status.UpdateAvailable;
    }

    /// <inheritdoc />
    protected override void OnHasAlertChanged()
    {
        RaisePropertyChanged(nameof(IsVisible));
        base.OnHasAlertChanged();
    }
}
