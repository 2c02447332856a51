/*
 * Provides the main-menu entry that opens the keyboard shortcuts dialog, either by click or
 * through the global key bound to Shortcut.ShortcutHelp. The key action is registered on Activate
 * and removed on Deactivate, so the key works only while the item is active. The menu shows the bound
 * key as a readable string.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Global.Dialogs;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Util.Shortcut;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.App.ViewModels.Global.Properties;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems;

public class ShortcutMenuItem: MainMenuItemViewModel
{
    private readonly IDialogService _dialogService;
    private readonly IFeatureShortcutService _featureShortcutService;
    
    public ShortcutMenuItem(ILogger<ShortcutMenuItem> logger, IUiContext uiContext, IDialogService dialogService, IFeatureShortcutService featureShortcutService)
        : base(logger, uiContext, Resources.App_ShortcutHelpMenuItem)
    {
        _dialogService = dialogService;
        _featureShortcutService = featureShortcutService;
    }
    
    public override string AutomationId => @"MainMenuKeyboardShortcuts";
    
    public override void Activate()
    {
        base.Activate();

        // Goes through Command.TryExecute rather than calling OpenShortcutDialog directly, so a
        // key press takes the same command path as a click.
        _featureShortcutService.RegisterShortcutAction(Shortcut.ShortcutHelp, _ => Command.TryExecute());
    }

    public override void Deactivate()
    {
        base.Deactivate();

        _featureShortcutService.UnRegisterShortcutAction(Shortcut.ShortcutHelp);
    }

    public override void ExecuteCommand() => OpenShortcutDialog();
    
    /// <summary>
    /// Null when the service returns no shortcut for this action.
    /// </summary>
    public override string? ShortcutLabel => _featureShortcutService.GetShortcut(Shortcut.ShortcutHelp)?.GetFriendlyShortcutString();
    


    private void OpenShortcutDialog()
    {
        using IDisposable actionScope = BeginUserActionScope(UserAction.ViewKeyboardShortcuts);
        // This entry is logged inside the user-action scope opened above.
        _logger.LogInformation("User pressed shortcut help button");
        _dialogService?.Show<ShortcutDialogViewModel>();
    }
}
