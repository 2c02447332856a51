/*
 * Shows a main-menu entry only while the shared update view model reports an available update, and
 * starts shutdown-and-update when chosen. Activate subscribes to StateChanged and syncs HasAlert
 * at once; Deactivate unsubscribes, so the entry follows update state only while active.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Core.Login.ViewModels.Properties;

namespace Pelravel.Responder.Core.Login.ViewModels.Update;

public class AppUpdateMenuItem : MainMenuItemViewModel
{
    public AppUpdateMenuItem(
        ILogger<AppUpdateMenuItem> logger,
        IUiContext uiContext,
        IAppUpdateViewModel appUpdateViewModel)
        : base(logger, uiContext, Resources.Login_UpdateMenuItem)
    {
        AppUpdateViewModel = appUpdateViewModel;
    }

    public override string AutomationId => "MainMenuAppUpdate";

    public IAppUpdateViewModel AppUpdateViewModel { get; }

    public override void ExecuteCommand()
    {
        // The returned task is not awaited; ShutdownAndUpdateAsync catches and logs its own
        // failures.
        AppUpdateViewModel.ShutdownAndUpdateAsync();
    }

    public override bool IsVisible => HasAlert;

    public override void Activate()
    {
        base.Activate();

        AppUpdateViewModel.StateChanged += AppUpdateViewModelOnStateChanged;
        // Syncing right after subscribing picks up a status that was set before activation, since
        // no StateChanged fires for it.
        UpdateState();
    }

    public override void Deactivate()
    {
        base.Deactivate();

        AppUpdateViewModel.StateChanged -= AppUpdateViewModelOnStateChanged;
    }

    private void AppUpdateViewModelOnStateChanged(object? sender, EventArgs e)
    {
        UpdateState();
    }

    private void UpdateState()
    {
        HasAlert = AppUpdateViewModel.Status.UpdateAvailable;
    }

    protected override void OnHasAlertChanged()
    {
        // IsVisible is computed from HasAlert, so bindings need this separate notification to
        // re-read it.
        RaisePropertyChanged(nameof(IsVisible));
        base.OnHasAlertChanged();
    }
}
