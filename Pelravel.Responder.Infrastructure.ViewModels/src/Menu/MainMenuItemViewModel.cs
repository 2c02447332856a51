/*
 * Base for top-level main menu entries: it fixes the index at -1, leaves icon, shortcut and
 * initial command empty, then builds a command that runs ExecuteCommand when CanExecuteCommand
 * allows. Activate and Deactivate are empty hooks, and Destroy always ends with Deactivate.
 * Automation ids carry the MainMenu prefix, so a label of Help gives MainMenuHelp.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;

namespace Pelravel.Responder.Infrastructure.ViewModels.Menu;

/// <summary>
/// View model for an item in the main menu.
/// </summary>
public abstract class MainMenuItemViewModel : MenuItemViewModel
{
    /// <summary>
    /// Automation id prefix for main menu items.
    /// </summary>
    public const string AutomationIdPrefix = "MainMenu";

    /// <summary>
    /// Initializes a new instance of the <see cref="MainMenuItemViewModel"/> class.
    /// </summary>
    /// <param name="logger">This instance writes traces to the Information level</param>
    /// <param name="uiContext">The UI context service</param>
    /// <param name="label">The label for the menu item</param>
    /// <param name="isCheckable">Is the menu item check-able?</param>
    /// <param name="isChecked">Is the menu item checked?</param>
    protected MainMenuItemViewModel(ILogger<MainMenuItemViewModel> logger, IUiContext uiContext, object label, bool isCheckable = false, bool isChecked = false) : base(logger, uiContext, label, null, null, -1, null, isCheckable, isChecked)
    {
        // CanExecuteCommand defaults to IsEnabled, and the IsEnabled setter raises
        // CanExecuteChanged on the command held here, so toggling IsEnabled updates bound controls
        // with no extra code.
        Command = CreateCommand(UserAction.MainMenuExecute, ExecuteCommand, CanExecuteCommand);
    }

    /// <inheritdoc/>
    public override string AutomationId => $"{AutomationIdPrefix}{Label}";

    /// <summary>
    /// Command executed when the menu item is executed.
    /// </summary>
    /// <remarks>
    /// This member supports the MVVM infrastructure and is not intended to be used directly from your code.
    /// </remarks>
    public abstract void ExecuteCommand();

    /// <summary>
    /// Activates the menu item.
    /// </summary>
    public virtual void Activate() { }

    /// <summary>
    /// Deactivates the menu item.
    /// </summary>
    public virtual void Deactivate() { }

    /// <summary>
    /// Gets whether the menu item is available to be used.
    /// </summary>
    /// <remarks>
    /// The default behaviour is for the menu item to always be available. This is not required if the
    /// <see cref="MenuItemViewModel.IsVisible" /> is already determining availability.
    /// </remarks>
    public virtual bool IsAvailable => true;

    /// <inheritdoc/>
    public virtual bool CanExecuteCommand() => IsEnabled;
    /// <inheritdoc/>
    public override void Destroy()
    {
        // Children are destroyed first and Deactivate runs after, so an override of Deactivate
        // sees the children already torn down.
        base.Destroy();
        Deactivate();
    }
}
