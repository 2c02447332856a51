/*
 * Exposes search as a navigation menu entry that targets SearchMainViewModel, with a localized
 * label and a fixed icon key handed to the base class. Availability, menu position and shortcut
 * text are read from the feature services on every property access rather than cached. The
 * shortcut action is added and removed by a matching pair of calls, both keyed only by
 * Shortcut.Search, so they must bracket each other.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Search.Properties;
using Pelravel.Responder.App.ViewModels.Search.Searching;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.App.ViewModels.Search.MenuItems;

public class SearchMenuItemViewModel : NavigationMenuItem<SearchMainViewModel>
{
    public const string SearchMenuItemIcn = "IconSearch";

    private readonly IFeatureService _featureService;
    private readonly IFeatureShortcutService _featureShortcutService;

    public SearchMenuItemViewModel(
        ILogger<SearchMenuItemViewModel> logger,
        IUiContext uiContext,
        INavigationService navigationService,
        IFeatureService featureService,
        IFeatureShortcutService featureShortcutService) : base(logger,
        uiContext,
        Resources.Search_MenuItem,
        SearchMenuItemIcn,
        navigationService)
    {
        _featureService = featureService;
        _featureShortcutService = featureShortcutService;
    }

    /// <summary>
    /// Evaluated on each read, so switching the search feature on or off changes availability
    /// without recreating the item.
    /// </summary>
    public override bool IsAvailable => _featureService.IsSearchEnabled();

    public override int Index => _featureShortcutService.GetShortcutIndex(Shortcut.Search);

    public override string ShortcutLabel => _featureShortcutService.GetShortcut(Shortcut.Search);

    public override void RegisterShortcut()
    {
        // The handler ignores its argument and runs the item's own Command with a null parameter,
        // so the key press and the menu entry share one path.
        _featureShortcutService.RegisterShortcutAction(Shortcut.Search, _ => Command.TryExecute(null));
    }

    public override void UnRegisterShortcut()
    {
        _featureShortcutService.UnRegisterShortcutAction(Shortcut.Search);
    }
}
