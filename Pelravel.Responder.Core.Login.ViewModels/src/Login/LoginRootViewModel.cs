/*
 * Backs the sign-in window that hosts the sign-in screens. It creates a named navigation region
 * for them, exposes the shared navigation and state managers, and lists an update status bar item.
 * The window may close only while the login manager is signed in or unlocking with a PIN or
 * biometrics. Destroy removes the region again.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.Login.ViewModels.Update;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.Core.Login.ViewModels.Login;

public class LoginRootViewModel : BaseDialogViewModel, IDestructible
{
    private readonly INavigationService _navigationService;
    private readonly ILoginManager _loginManager;

    public LoginRootViewModel(
        ILogger<LoginRootViewModel> logger,
        IUiContext uiContext,
        INavigationService navigationService,
        ILoginViewModelNavigationManager loginViewModelNavigationManager,
        ILoginManager loginManager,
        AppUpdateStatusBarItem appUpdateStatusBarItem)
        : base(logger, uiContext)
    {
        _navigationService = navigationService;
        _loginManager = loginManager;

        IsPublicFacing = true;

        NavigationManager = loginViewModelNavigationManager;
        StateManager = loginViewModelNavigationManager.StateManager;

        // The region is created by name here and removed by the same name in Destroy, so both
        // places must use the same string.
        LoginRegion = _navigationService.RegionCollection.AddRegionByName("LoginRegion");

        // Holds only the app update status bar item.
        Items = new List<BaseViewModel>
        {
            appUpdateStatusBarItem
        };
    }

    public IEnumerable<BaseViewModel> Items { get; }

    public IRegion LoginRegion { get; }

    public ILoginViewModelNavigationManager NavigationManager { get; }

    public ILoginViewModelStateManager StateManager { get; }

    public override bool CanClose()
    {
        // Any state other than LoggedIn or Unlocking keeps the window open.
        return _loginManager.State is LoginState.LoggedIn or LoginState.Unlocking;
    }

    public void Destroy()
    {
        _navigationService.RegionCollection.RemoveRegionByName("LoginRegion");
    }
}
