/*
 * Base for developer-tools entries. It builds the command from ExecuteCommand and
 * CanExecuteCommand, logged as a ClickDevToolsMenuItem user action, and gives subclasses empty
 * Activate and Deactivate hooks to override.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems.DevTools;

public abstract class DevToolsSubMenuItem : MenuItemViewModel
{
    protected DevToolsSubMenuItem(ILogger<DevToolsSubMenuItem> logger, IUiContext uiContext, object label)
        : base(logger, uiContext, label)
    {
        Command = CreateCommand(UserAction.ClickDevToolsMenuItem, ExecuteCommand, CanExecuteCommand);
    }

    public virtual void Activate()
    {
    }
    
    public virtual void Deactivate()
    {
    }

    public abstract void ExecuteCommand();

    /// <summary>
    /// By default the command is available exactly when the item is enabled.
    /// </summary>
    public virtual bool CanExecuteCommand() => IsEnabled;
}
