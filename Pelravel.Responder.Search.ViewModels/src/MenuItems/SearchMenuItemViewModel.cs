/*
 * Adds the search screen to the navigation menu. The base class receives the localized label, the
 * icon key and the navigation service. Availability, menu position and the shortcut label are read
 * from the feature services on every property access rather than cached in the constructor.
 */
using System;
using JetBrains.Annotations;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Search.ViewModels.Properties;
using Pelravel.Responder.Search.ViewModels.Searching;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Search.ViewModels.MenuItems;

[UsedImplicitly]
public class SearchMenuItemViewModel : NavigationMenuItem<SearchMainViewModel>
{
	public const string SearchMenuItemIcn = "IconSearch";

	private readonly IFeatureService _featureService;
	private readonly IFeatureShortcutService _featureShortcutService;

	public SearchMenuItemViewModel(ILogger<SearchMainViewModel> logger, INavigationService navigationService, IFeatureService featureService, IFeatureShortcutService featureShortcutService)
		: base(logger, Resources.Search_MenuItem, SearchMenuItemIcn, navigationService)
	{
		_featureService = featureService;
		_featureShortcutService = featureShortcutService;
	}

	/// <summary>
	/// Evaluated on each read, so turning the search feature on or off changes visibility without
	/// rebuilding the item.
	/// </summary>
	public override bool IsAvailable => _featureService.IsSearchEnabled();

	public override int Index => _featureShortcutService.GetShortcutIndex(Shortcut.Search);

	public override string ShortcutLabel => _featureShortcutService.GetShortcut(Shortcut.Search);

	public override void RegisterShortcut()
	{
		// The shortcut action ignores its argument and invokes the item's own command, so the key
		// and a click go down the same path.
		_featureShortcutService.RegisterShortcutAction(Shortcut.Search, _ => Command.TryExecute());
	}

	public override void UnRegisterShortcut()
	{
		// Undoes RegisterShortcut; both use Shortcut.Search as the key, so calls must come in
		// register-then-unregister pairs.
		_featureShortcutService.UnRegisterShortcutAction(Shortcut.Search);
	}
}
