/*
 * Status-bar item on the right that shows either an update indicator or an error indicator taken
 * from the shared update view model, and on command asks the user whether to update now. It
 * subscribes to StateChanged in the constructor and keeps that subscription until Destroy,
 * re-raising both visibility properties on every state change. Choosing the default button in the
 * prompt starts shutdown-and-update without awaiting it.
 */
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Core.Login.ViewModels.Properties;

namespace Pelravel.Responder.Core.Login.ViewModels.Update;

public class AppUpdateStatusBarItem : BaseLoggingViewModel, IDestructible
{    
    private readonly IDialogService _dialogService;
    private ICommand? _promptForUpdateCommand;

    public AppUpdateStatusBarItem(
        ILogger<AppUpdateStatusBarItem> logger,
        IUiContext uiContext,
        IDialogService dialogService,
        IAppUpdateViewModel updateViewModel) : base(logger, uiContext)
    {
        _dialogService = dialogService;
        AppUpdateViewModel = updateViewModel;
        AppUpdateViewModel.StateChanged += AppUpdateViewModelOnStateChanged;
        UpdateState();
    }

    public IAppUpdateViewModel AppUpdateViewModel { get; }

    public StatusBarPosition Position => StatusBarPosition.Right;

    /// <summary>
    /// An error hides the update indicator even when an update is available, so at most one of the
    /// two indicators shows at a time.
    /// </summary>
    public bool IsUpdateVisible => !AppUpdateViewModel.Status.HasError && AppUpdateViewModel.Status.UpdateAvailable;

    public bool IsErrorVisible => AppUpdateViewModel.Status.HasError;

    /// <summary>
    /// Built on first access and then reused, so bindings always get the same command instance.
    /// </summary>
    public ICommand PromptForUpdateCommand => _promptForUpdateCommand ??= CreateCommand(UserAction.AppUpdatePromptUM, PromptForUpdate);

    private void PromptForUpdate()
    {
        var updateButton = MessageDialogButton.DefaultButton(Resources.Login_UpdateNow, FireAndForgetShutdownAndUpdateAsync);
        var notNowButton = MessageDialogButton.CancelButton(Resources.Login_UpdateLater);

        // Buttons are passed cancel first and default second; only the update button carries an
        // action.
        _dialogService.ShowMessage(
            Resources.Login_UpdatePromptTitle,
            Resources.Login_UpdatePromptContent,
            [notNowButton, updateButton],
            MessageDialogIcon.Information);
    }
    
    /// <summary>
    /// The discard keeps the delegate synchronous for the dialog button; failures are caught and
    /// logged inside ShutdownAndUpdateAsync.
    /// </summary>
    private void FireAndForgetShutdownAndUpdateAsync() => _ = AppUpdateViewModel.ShutdownAndUpdateAsync();

    private void AppUpdateViewModelOnStateChanged(object? sender, EventArgs e) => UpdateState();

    private void UpdateState()
    {
        RaisePropertyChanged(nameof(IsUpdateVisible));
        RaisePropertyChanged(nameof(IsErrorVisible));
    }

    public void Destroy()
    {
        AppUpdateViewModel.StateChanged -= AppUpdateViewModelOnStateChanged;
    }
}
