/*
 * Supplies the menu entry that opens the BOLO main view, with its localized label and icon, and
 * ties it to the app's BOLO keyboard shortcut. Availability comes from the feature service, and
 * position and shortcut text come from the shortcut service, so all three are re-read on every
 * access rather than stored.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Bolo.Properties;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.App.ViewModels.Bolo.MenuItems;

public class BoloNavigationMenuItem : NavigationMenuItem<BoloMainViewModel>
{
    private readonly IFeatureService _featureService;
    private readonly IFeatureShortcutService _featureShortcutService;

    public BoloNavigationMenuItem(ILogger<BoloNavigationMenuItem> logger,
        IUiContext uiContext,
        INavigationService navigationService,
        IFeatureService featureService,
        IFeatureShortcutService featureShortcutService) : base(logger, uiContext, Resources.Bolo_MenuLabel, "IconCommandcentralApp", navigationService)
    {
        _featureService = featureService;
        _featureShortcutService = featureShortcutService;
    }

    public override bool IsAvailable => _featureService.IsBoloEnabled();
    public override int Index => _featureShortcutService.GetShortcutIndex(Shortcut.Bolo);
    public override string ShortcutLabel => _featureShortcutService.GetShortcut(Shortcut.Bolo);

    public override void RegisterShortcut()
    {
        // The shortcut argument is ignored, so pressing the shortcut runs the same Command that a
        // click on the menu entry runs.
        _featureShortcutService.RegisterShortcutAction(Shortcut.Bolo, shortcut => Command.TryExecute());
    }

    /// <summary>
    /// Pairs with RegisterShortcut: it drops the action stored for Shortcut.Bolo, after which the
    /// shortcut no longer reaches this item.
    /// </summary>
    public override void UnRegisterShortcut()
    {
        _featureShortcutService.UnRegisterShortcutAction(Shortcut.Bolo);
    }
}
