/*
 * Base for dev tools entries. It binds the menu command to the subclass's ExecuteCommand, guarded
 * by CanExecuteCommand, which by default just follows IsEnabled. It also supplies empty Activate
 * and Deactivate hooks that DevToolsMenuItem calls on each item.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.App.ViewModels.MenuItems.DevTools;

public abstract class DevToolsSubMenuItem : MenuItemViewModel
{
    public abstract void ExecuteCommand();

    protected DevToolsSubMenuItem(ILogger logger, object label) : base(logger, label, independentParentClickTarget: false)
    {
        Command = new(ExecuteCommand, CanExecuteCommand);
    }

    public virtual void Activate()
    {
    }

    public virtual void Deactivate()
    {
    }

    public virtual bool CanExecuteCommand()
    {
        return IsEnabled;
    }
}
