/*
 * Checkable menu item whose own command always marks it checked. The constructor replaces any
 * command passed in with that check action.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems
{
    public class CheckableMenuItem : MenuItemViewModel
    {
        public CheckableMenuItem(
            ILogger<CheckableMenuItem> logger,
            IUiContext uiContext,
            object label,
            ActionCommand command = null,
            string icon = null,
            int index = 0,
            string shortcutLabel = null,
            bool isCheckable = false,
            bool isChecked = false,
            bool isEnabled = true)
            : base(logger, uiContext, label, command, icon, index, shortcutLabel, isCheckable, isChecked, isEnabled)
        {
            // The command passed to the base constructor is overwritten here, so the command
            // argument has no lasting effect.
            Command = CreateCommand(UserAction.Check, Checked);
        }

        private void Checked()
        {
            // Only ever sets the item to checked; clicking a checked item leaves it checked.
            IsChecked = true;
        }
    }
}
