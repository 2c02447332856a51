/*
 * Base class for items under the Demo menu. It labels the item and wires its command to the item's
 * own ExecuteCommand and CanExecuteCommand, logged as a menu-item user action.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems.Demo;

/// <summary>
/// Base class for a Demo sub menu item
/// </summary>
public abstract class DemoSubMenuItem : MainMenuItemViewModel
{
    /// <inheritdoc />
    protected DemoSubMenuItem(ILogger<DemoSubMenuItem> logger, IUiContext uiContext, object label, int index)
        : base(logger, uiContext, label, false, false)
    {
        // Built in the constructor so that every derived demo item gets a command without wiring
        // its own; a derived item only overrides ExecuteCommand.
        Command = CreateCommand(UserAction.ExecuteMenuItem, ExecuteCommand, CanExecuteCommand);
        Index = index;
    }

    /// <inheritdoc />
    public override int Index { get; }
}
