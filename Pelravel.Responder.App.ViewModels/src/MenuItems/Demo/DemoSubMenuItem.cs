/*
 * Abstract base for entries under the demo menu that wires each entry's command to its own execute
 * and can-execute logic.
 */
namespace Pelravel.Responder.App.ViewModels.MenuItems.Demo
{
    using Microsoft.Extensions.Logging;
    using Pelravel.Responder.Infrastructure.ViewModels.Menu;
    using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

    public abstract class DemoSubMenuItem : MainMenuItemViewModel
    {
        protected DemoSubMenuItem(ILogger<DemoSubMenuItem> logger, object label, int index)
            : base(logger, label, index)
        {
            // The method groups dispatch virtually, so the command calls the subclass overrides.
            this.Command = new ActionCommand(this.ExecuteCommand, this.CanExecuteCommand);
        }
    }
}
