/*
 * Main-menu entry that opens the shortcut help dialog, reachable both by click and by the key
 * bound to Shortcut.ActionKey1. Activate registers that key to try the menu command and Deactivate
 * removes the registration, so the key only works while the menu is active. The label shown beside
 * the entry is looked up from the same shortcut each time it is read.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Dialogs;
using Pelravel.Responder.App.ViewModels.Properties;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Util.Shortcut;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.App.ViewModels.MenuItems
{
    public class ShortcutMenuItem : MainMenuItemViewModel
    {
        private readonly IDialogService _dialogService;
        private readonly IFeatureShortcutService _featureShortcutService;

        public ShortcutMenuItem(ILogger<ShortcutMenuItem> logger, IDialogService dialogService, IFeatureShortcutService featureShortcutService) : base(logger, Resources.App_ShortcutHelpMenuItem, 90)
        {
            _dialogService = dialogService;
            _featureShortcutService = featureShortcutService;
        }

        public override void Activate()
        {
            base.Activate();
            // The key goes through the command's TryExecute instead of calling OpenShortcutDialog
            // directly, so keyboard and click share one path.
            _featureShortcutService.RegisterShortcutAction(Shortcut.ActionKey1, _ => ((System.Windows.Input.ICommand)Command).TryExecute());
        }

        public override void Deactivate()
        {
            base.Deactivate();
            _featureShortcutService.UnRegisterShortcutAction(Shortcut.ActionKey1);
        }

        public override void ExecuteCommand()
        {
            OpenShortcutDialog();
        }

        /// <summary>
        /// When no shortcut is bound to ActionKey1, the null-conditional yields a null label
        /// instead of throwing.
        /// </summary>
        public override string ShortcutLabel => _featureShortcutService.GetShortcut(Shortcut.ActionKey1)?.GetFriendlyShortcutString();

        private void OpenShortcutDialog()
        {
            // The log line and dialog request run inside the ShortcutHelp user action scope, which
            // is disposed once Show returns.
            using (BeginUserActionScope(UserAction.ShortcutHelp))
            {
                _logger.LogInformation("User pressed shortcut help button");
                _dialogService?.Show<ShortcutDialogViewModel>();
            }
        }
    }
}
