/*
 * Holds the navigation bar position, taking the saved value when preferences load. On each real
 * change it stores the new position and raises an event carrying it. Every change, whether loaded
 * or set by a caller, first passes a feature check.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Core.Preferences.ViewModels.NavBar;

public class NavigationBarPositionViewModel : BaseLoggingViewModel, INavigationBarPositionViewModel
{
	private readonly IUserPreferencesService _userPreferencesService;
	private readonly IUiDispatchService _uiDispatchService;
	private readonly IFeatureService _featureService;

	private NavBarPosition _position;

	public event EventHandler<NavBarPosition> NavBarPositionUpdated;

	public NavigationBarPositionViewModel(ILogger<NavigationBarPositionViewModel> logger, IUiContext uiContext, IUserPreferencesService userPreferencesService, IUiDispatchService uiDispatchService, IFeatureService featureService)
		: base(logger, uiContext)
	{
		_userPreferencesService = userPreferencesService;
		_uiDispatchService = uiDispatchService;
		_featureService = featureService;
		_userPreferencesService.UserPreferencesLoaded += UserPreferencesOnUserPreferencesLoaded;
	}

	private void UserPreferencesOnUserPreferencesLoaded(object sender, IPreferences preferences)
	{
		_ = _uiDispatchService.InvokeAsync(() => Position = preferences.Position);
	}

	public NavBarPosition Position
	{ 
		get => _position;
		set 
		{
			// The feature check runs first and short-circuits. While the menu item is disabled,
			// the position stays at its default and nothing is stored or raised, even for loaded
			// preferences.
			if (_featureService.IsNavBarPositionMenuItemEnabled() && SetProperty(ref _position, value))
			{
				_userPreferencesService.UpdateNavBarPositionPreference(_position);
				NavBarPositionUpdated?.Invoke(this, _position);
			}
		}
	}
}
