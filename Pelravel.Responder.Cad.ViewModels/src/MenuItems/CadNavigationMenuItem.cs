/*
 * Adds the navigation menu entry that opens the CAD view. It is available when either the CAD or
 * the Aware feature is enabled. Its position and shortcut label come from the shortcut service
 * under the CAD key.
 */
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Cad.ViewModels.Properties;

namespace Pelravel.Responder.Cad.ViewModels.MenuItems;

public class CadNavigationMenuItem(ILogger<CadNavigationMenuItem> logger, INavigationService navigationService, IFeatureService featureService, IFeatureShortcutService featureShortcutService) 
    : NavigationMenuItem<CadViewModel>(logger, Resources.Cad_MenuItem, "IconPriorityDiagnostic", navigationService)
{
    private readonly IFeatureService _featureService = featureService;
    private readonly IFeatureShortcutService _featureShortcutService = featureShortcutService;

    public override bool IsAvailable => _featureService.IsCadEnabled() || _featureService.IsAwareEnabled();

    public override int Index => _featureShortcutService.GetShortcutIndex(Shortcut.CAD);

    public override string ShortcutLabel => _featureShortcutService.GetShortcut(Shortcut.CAD);

    public override void RegisterShortcut()
    {
        // The registered action ignores its argument and tries to run the item's navigation
        // command.
        _featureShortcutService.RegisterShortcutAction(Shortcut.CAD , _ => Command.TryExecute());
    }

    public override void UnRegisterShortcut()
    {
        // Removes the action registered above. The two calls are meant to be paired.
        _featureShortcutService.UnRegisterShortcutAction(Shortcut.CAD);
    }
}
