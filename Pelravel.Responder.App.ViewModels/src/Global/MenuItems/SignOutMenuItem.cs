/*
 * Provides the sign-out menu entry, reachable by click or by the Shortcut.Logout key. It is
 * enabled only while the login manager reports LoggedIn, and it re-checks that on every login
 * state change while it is active. Choosing it does not log out directly. It opens a sign-out
 * dialog whose end operation starts the logout without awaiting it.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.App.ViewModels.Global.Properties;
using ServicesResources = Pelravel.Responder.App.Services.Global.Properties.Resources;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems;

public class SignOutMenuItem : MainMenuItemViewModel
{
    private readonly ILoginManager _loginManager;
    private readonly ILoginViewModelNavigationManager _loginViewModelNavigationManager;
    private readonly IFeatureShortcutService _featureShortcutService;

    public SignOutMenuItem(ILogger<SignOutMenuItem> logger,
        IUiContext context,
        ILoginManager loginManager,
        ILoginViewModelNavigationManager loginViewModelNavigationManager,
        IFeatureShortcutService featureShortcutService)
        : base(logger, context, Resources.App_LogoutMenuItem)
    {
        _loginManager = loginManager;
        _loginViewModelNavigationManager = loginViewModelNavigationManager;
        _featureShortcutService = featureShortcutService;
    }

    public override string AutomationId => @"MainMenuSignOut";
    
    public override void Activate()
    {
        base.Activate();

        // Subscribed together with the shortcut and removed together with it on Deactivate, so an
        // inactive item neither reacts to state changes nor answers the key.
        _loginManager.StateChanged += LoginManagerOnStateChanged;
        _featureShortcutService.RegisterShortcutAction(Shortcut.Logout, _ => Command.TryExecute());
    }

    public override void Deactivate()
    {
        base.Deactivate();

        _loginManager.StateChanged -= LoginManagerOnStateChanged;
        _featureShortcutService.UnRegisterShortcutAction(Shortcut.Logout);
    }

    public override string? ShortcutLabel => _featureShortcutService.GetShortcut(Shortcut.Logout);
    
    public override void ExecuteCommand()
    {
        SignOut();
    }

    /// <summary>
    /// Combines the base check with CanSignOut, so the command is disabled in any login state other
    /// than LoggedIn.
    /// </summary>
    public override bool CanExecuteCommand() => base.CanExecuteCommand() && CanSignOut();

    private void LoginManagerOnStateChanged(object? sender, LoginStateEventArgs e)
    {
        // Only prompts the command to re-query CanExecuteCommand; the event data itself is not
        // used.
        Command.RaiseCanExecuteChanged();
    }
    
    private bool CanSignOut()
    {
        return _loginManager.State == LoginState.LoggedIn;
    }

    private void SignOut()
    {
        // The dialog gets its labels from the services resource set, along with the callback to
        // run as its end operation.
        var options = new SignOutDialogOptions
        {
            Title = ServicesResources.App_SignOut,
            ButtonLabel = ServicesResources.App_SignOut,
            SigningOutLabel = ServicesResources.App_SigningOutProgressLabel,
            SkipInProgressItemsLabel = ServicesResources.App_SignOutSkipInProgressItems,
            EndOperation = FireAndForgetSignOut,
        };
        _uiContext.ShowSignOutDialog(options);
    }

    private void FireAndForgetSignOut()
    {
        // The task is discarded, so this method returns at once and does not observe any exception
        // from LogoutAsync.
        _ = _loginViewModelNavigationManager.LogoutAsync();
    }
}
