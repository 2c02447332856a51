/*
 * Abstract base for main menu items whose command runs ExecuteCommand and is gated by
 * CanExecuteCommand, which follows IsEnabled by default. Activate, Deactivate and IsAvailable are
 * hooks for subclasses, and Destroy calls Deactivate after the base teardown.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Infrastructure.ViewModels.Menu
{
    public abstract class MainMenuItemViewModel : MenuItemViewModel
    {
        protected MainMenuItemViewModel(
            ILogger logger,
            object label,
            int index,
            bool isCheckable = false,
            bool isChecked = false) 
            : base(logger, label, null, null, index, null, isCheckable, isChecked)
        {
            // The base IsEnabled setter raises CanExecuteChanged on this command, so toggling
            // IsEnabled refreshes the command state.
            Command = new ActionCommand(ExecuteCommand, CanExecuteCommand);
        }

        public virtual void Activate()
        {
        }

        public virtual void Deactivate()
        {
        }

        public virtual bool IsAvailable => true;

        public abstract void ExecuteCommand();

        public virtual bool CanExecuteCommand()
        {
            return IsEnabled;
        }

        public override void Destroy()
        {
            base.Destroy();
            Deactivate();
        }
    }
}
