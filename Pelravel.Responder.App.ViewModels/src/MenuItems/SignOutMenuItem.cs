/*
 * Main-menu entry that signs the user out through a confirmation dialog, reachable by click or by
 * the key bound to Shortcut.ActionKey2. It can execute only while the base allows it and the login
 * manager reports Authenticated. Activate subscribes to login state changes so the command
 * re-evaluates that rule and registers the shortcut; Deactivate undoes both. Executing shows the
 * sign-out dialog with resource labels and hands it FireAndForgetSignOut as its end operation.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Dialogs;
using Pelravel.Responder.App.ViewModels.Properties;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;

namespace Pelravel.Responder.App.ViewModels.MenuItems
{
    public class SignOutMenuItem : MainMenuItemViewModel
    {
        private readonly IUiContext _context;
        private readonly ILoginManager _loginManager;
        private readonly ILoginViewModelNavigationManager _loginViewModelNavigationManager;
        private readonly IFeatureShortcutService _featureShortcutService;

        public SignOutMenuItem(ILogger<SignOutMenuItem> logger, IUiContext context, ILoginManager loginManager, ILoginViewModelNavigationManager loginViewModelNavigationManager, IFeatureShortcutService featureShortcutService) : base(logger, Resources.App_LogoutMenuItem, 400)
        {
            _context = context;
            _loginManager = loginManager;
            _loginViewModelNavigationManager = loginViewModelNavigationManager;
            _featureShortcutService = featureShortcutService;
        }

        public override void Activate()
        {
            base.Activate();
            // Without this subscription nothing prompts a re-query of CanExecuteCommand when the
            // user signs in or out.
            _loginManager.StateChanged += LoginManagerOnStateChanged;
            _featureShortcutService.RegisterShortcutAction(Shortcut.ActionKey2, _ => ((System.Windows.Input.ICommand)Command).TryExecute());
        }

        public override void Deactivate()
        {
            base.Deactivate();
            _loginManager.StateChanged -= LoginManagerOnStateChanged;
            _featureShortcutService.UnRegisterShortcutAction(Shortcut.ActionKey2);
        }

        public override string ShortcutLabel => _featureShortcutService.GetShortcut(Shortcut.ActionKey2);

        public override void ExecuteCommand()
        {
            SignOut();
        }

        public override bool CanExecuteCommand()
        {
            return base.CanExecuteCommand() && CanSignOut();
        }

        private void LoginManagerOnStateChanged(object sender, LoginStateEventArgs e)
        {
            // Every state change triggers a re-query, and CanSignOut decides the answer; for
            // example, a move to Authenticated enables the command.
            Command.RaiseCanExecuteChanged();
        }

        private bool CanSignOut()
        {
            return _loginManager.State == LoginState.Authenticated;
        }

        private void SignOut()
        {
            var options = new SignOutDialogOptions
            {
                Title = Resources.App_SignOutTitle,
                ButtonLabel = Resources.App_SignOutTitle,
                SigningOutLabel = Resources.App_SigningOut,
                SkipSigningOutLabel = Resources.App_SignOutSkip,
                EndOperation = FireAndForgetSignOut
            };

            // The dialog is reached through the UI context's dialog service; the logout itself
            // happens only when the dialog invokes EndOperation.
            _context.DialogService.ShowSignOutDialog(options);
        }

        private void FireAndForgetSignOut()
        {
            // The returned task is discarded, so this returns without waiting for logout to
            // finish.
            _loginViewModelNavigationManager.LogoutAsync();
        }
    }
}
