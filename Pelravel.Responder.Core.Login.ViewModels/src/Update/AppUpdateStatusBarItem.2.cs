using System;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using IAppUpdateViewModel = Pelravel.Responder.Core.Login.ViewModels.Update.IAppUpdateViewModel;

namespace Pelravel.Responder.Core.Login.ViewModels.Update;

/// <summary>
/// Status bar item displaying the app update
/// </summary>
public class AppUpdateStatusBarItem : LoggingBaseViewModel, IDestructible
{
    private readonly IDialogService _dialogService;
    private ICommand _promptForUpdateCommand;
    
    /// <summary>
    /// Initializes a new instance of the <see cref="AppUpdateStatusBarItem"/> class.
    /// </summary>
    public AppUpdateStatusBarItem(
        ILogger<AppUpdateStatusBarItem> logger,
        IDialogService dialogService, 
        IAppUpdateViewModel updateViewModel) 
        : base(logger)
    {
        _dialogService = dialogService;
        
        AppUpdateViewModel = updateViewModel;
        AppUpdateViewModel.StateChanged += AppUpdateViewModelOnStateChanged;
        
        UpdateState();
    }

    /// <summary>
    /// Gets the app update view model.
    /// </summary>
    public IAppUpdateViewModel AppUpdateViewModel { get; }
    
    /// <summary>
    /// Gets the position of the status bar item
    /// </summary>
    public StatusBarPosition Position => StatusBarPosition.BottomLeft;

    /// <summary>
    /// Whether to display the update button
    /// </summary>
    public bool IsUpdateVisible => !AppUpdateViewModel.Status.HasError && AppUpdateViewModel.Status.UpdateAvailable;
    
    /// <summary>
    /// Whether to display the error message
    /// </summary>
    public bool IsErrorVisible => AppUpdateViewModel.Status.HasError;

    /// <summary>
    /// The command to execute to display the prompt for update
    /// </summary>
    public ICommand PromptForUpdateCommand => _promptForUpdateCommand ??= new ActionCommand(PromptForUpdate);

    private void PromptForUpdate()
    {
        var updateButton = MessageDialogButton.DefaultButton(Resources.Login_UpdateNow, FireAndForgetShutdownAndUpdateAsync);
        var cancelButton = MessageDialogButton.CancelButton(Resources.Login_UpdateLater);
        _dialogService.ShowMessage(
            Resources.Login_UpdatePromptTitle,
            Resources.Login_UpdatePromptContent,
            new [] { cancelButton, updateButton },
            MessageDialogIcon.NonDestructive,
            null);
    }

    private void FireAndForgetShutdownAndUpdateAsync()
    {
        AppUpdateViewModel.ShutdownAndUpdateAsync();
    }

    private void AppUpdateViewModelOnStateChanged(object sender, EventArgs e)
    {
        UpdateState();
    }

    private void UpdateState()
    {
        RaisePropertyChanged(nameof(IsUpdateVisible));
        RaisePropertyChanged(nameof(IsErrorVisible));
    }

    /// <inheritdoc />
    public void Destroy()
    {
        AppUpdateViewModel.StateChanged -= AppUpdateViewModelOnStateChanged;
    }
}
