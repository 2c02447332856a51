/*
 * Menu item whose command only ever sets IsChecked to true, so choosing it checks it but never
 * unchecks it. Any command passed to the constructor reaches the base and is then replaced.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.MenuItems
{
    public class CheckableMenuItem : MenuItemViewModel
    {
        public CheckableMenuItem(
            ILogger logger,
            object label,
            ActionCommand command = null,
            string? icon = null,
            int index = 0,
            string? shortcutLabel = null,
            bool isCheckable = false,
            bool isChecked = false,
            bool isEnabled = true)
            : base(logger, label, command, icon, index, shortcutLabel, isCheckable, isChecked, isEnabled)
        {
            Command = new ActionCommand(Checked);
        }

        private void Checked()
        {
            IsChecked = true;
        }
    }
}
