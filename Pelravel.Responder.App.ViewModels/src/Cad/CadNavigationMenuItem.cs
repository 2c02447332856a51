/*
 * Menu entry that navigates to CadViewModel through the injected navigation service. It is shown
 * when either IsCadEnabled or IsAwareEnabled returns true. Its position and shortcut label come
 * from the feature shortcut service under Shortcut.Cad. RegisterShortcut binds that shortcut to
 * the entry's own command, and UnRegisterShortcut removes it by the same key.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.App.ViewModels.Cad;

public class CadNavigationMenuItem : NavigationMenuItem<CadViewModel>
{
    private readonly IFeatureService _featureService;
    private readonly IFeatureShortcutService _featureShortcutService;

    public CadNavigationMenuItem(ILogger<CadNavigationMenuItem> logger,
                                 IUiContext uiContext,
                                 INavigationService navigationService,
                                 IFeatureService featureService,
                                 IFeatureShortcutService featureShortcutService)
        : base(logger, uiContext, Resources.Cad_MenuItem, "IconPriorityDiagnostic", navigationService)
    {
        _featureService = featureService;
        _featureShortcutService = featureShortcutService;
    }

    /// <summary>
    /// Either flag on its own shows the entry; the entry is hidden only when both return false.
    /// </summary>
    public override bool IsAvailable => _featureService.IsCadEnabled() || _featureService.IsAwareEnabled();
    public override int Index => _featureShortcutService.GetShortcutIndex(Shortcut.Cad);
    public override string ShortcutLabel => _featureShortcutService.GetShortcut(Shortcut.Cad);

    public override void RegisterShortcut()
    {
        // The shortcut's argument is discarded, and pressing the shortcut runs the same Command as
        // selecting the entry.
        _featureShortcutService.RegisterShortcutAction(Shortcut.Cad, _ => Command.TryExecute());
    }

    public override void UnRegisterShortcut()
    {
        _featureShortcutService.UnRegisterShortcutAction(Shortcut.Cad);
    }
}
