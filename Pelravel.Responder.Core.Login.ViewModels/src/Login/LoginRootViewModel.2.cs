using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.ViewModels.Navigation;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.Login.ViewModels.Update;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.Core.Login.ViewModels.Login;

/// <summary>
///     Represents all of the UI for the Login component.
/// </summary>
/// <remarks>
///
///     This is a landing place for most the dialog-login functionality.
///     On return, if user is logged in, we use the most recently selected
///     LoginState to determine whether to close the login dialog and any child
///     dialogs or do nothing at all if the user is not logged in.
///
///     So far, the UI layout is the same no matter which LoginState we select,
///     so we never have to change the displayed view model (loginRegion) until
///     we reach a normally-logged in state and we can finally, close(ish) the
///     window.
///
/// </remarks>
public class LoginRootViewModel : BaseDialogViewModel, IDestructible
{
    private readonly INavigationService _navigationService;
    private readonly ILoginManager _loginManager;

    /// <summary>
    ///     Creates an instance of the <see cref="LoginRootViewModel"/>.
    /// </summary>
    /// <param name="logger">Logs control behavior.</param>
    /// <param name="navigationService">Enables navigation between views.</param>
    /// <param name="loginViewModelNavigationManager">Manages navigation between login screens.</param>
    /// <param name="loginManager">Performs Responder user logins.</param>
    /// <param name="appUpdateStatusBarItem">The app update status bar item.</param>
    public LoginRootViewModel(
        ILogger<LoginRootViewModel> logger,
        INavigationService navigationService,
        ILoginViewModelNavigationManager loginViewModelNavigationManager,
        ILoginManager loginManager,
        AppUpdateStatusBarItem appUpdateStatusBarItem)
        : base(logger)
    {
        _navigationService = navigationService;
        _loginManager = loginManager;
        IsPublicFacing = true;
        NavigationManager = loginViewModelNavigationManager;
        StateManager = loginViewModelNavigationManager.StateManager;
        LoginRegion = _navigationService.RegionCollection.AddRegionByName(LoginRegionNames.LoginRegion);
        Items = [appUpdateStatusBarItem];
    }

    /// <summary>
    ///     Gets the items used in the status bar at the bottom of the login window.
    /// </summary>
    public IEnumerable<ViewModelBase> Items { get; }

    /// <summary>
    ///     Gets the region holding all the logic flow for authenticating a user.
    /// </summary>
    public IRegion LoginRegion { get; }

    /// <inheritdoc cref="ILoginViewModelNavigationManager"/>
    public ILoginViewModelNavigationManager NavigationManager { get; }

    /// <inheritdoc cref="ILoginViewModelStateManager"/>
    public ILoginViewModelStateManager StateManager { get; }

    /// <inheritdoc cref="BaseDialogViewModel"/>
    public override bool CanClose()
    {
        var result = _loginManager.State;

        return result 
            is LoginState.LoggedIn 
            or LoginState.LoggedOff 
            or LoginState.SystemOffline;
    }

    /// <inheritdoc cref="IDestructible"/>
    public void Destroy()
    {
        _navigationService.RegionCollection.RemoveRegionByName(LoginRegionNames.LoginRegion);
    }
}
