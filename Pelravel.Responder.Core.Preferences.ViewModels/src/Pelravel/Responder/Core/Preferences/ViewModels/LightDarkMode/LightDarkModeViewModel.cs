/*
 * Switches the app between light and dark themes by asking a service to swap the application
 * resources. Only when that succeeds does it record the new mode, raise ModeChanged and store the
 * preference. Loaded preferences take the same path through the UI dispatcher.
 */
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.ViewModels.DarkMode;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Core.Preferences.ViewModels.LightDarkMode;

public class LightDarkModeViewModel : BaseViewModel, ILightDarkModeViewModel
{
	private readonly IUiDispatchService _uiDispatchService;
	private readonly IUserPreferencesService _userPreferencesService;
	private readonly ILightDarkModeService _lightDarkModeService;
	/// <summary>
	/// Starts as light mode, so a loaded light preference changes nothing and is neither stored nor
	/// announced.
	/// </summary>
	private bool _isLightMode = true;

	public event EventHandler ModeChanged;

	public LightDarkModeViewModel(
		IUiDispatchService uiDispatchService,
		IUserPreferencesService userPreferencesService,
		ILightDarkModeService lightDarkModeService)
	{
		_uiDispatchService = uiDispatchService;
		_userPreferencesService = userPreferencesService;
		_lightDarkModeService = lightDarkModeService;

		_userPreferencesService.UserPreferencesLoaded += UserPreferencesOnUserPreferencesLoaded;
	}

	private void UserPreferencesOnUserPreferencesLoaded(object sender, IPreferences preferences)
	{
		_ = _uiDispatchService.InvokeAsync(() => Set(preferences.IsLightMode));
	}

	public bool IsLightModeSelected
	{
		get => _isLightMode;
		private set
		{
			if (SetProperty(ref _isLightMode, value))
			{
				ModeChanged?.Invoke(this, EventArgs.Empty);
				_userPreferencesService.UpdateLightModePreference(_isLightMode);
			}
		}
	}

	public void Toggle()
	{
		Set(!IsLightModeSelected);
	}

	public void Set(bool isLightMode)
	{
		// Resources are updated even when the requested mode equals the current one. A failed
		// update leaves the selection as it was, so a later Toggle asks for the same switch again.
		var success = _lightDarkModeService.TryUpdateApplicationResources(isLightMode);
		if (success)
		{
			IsLightModeSelected = isLightMode;
		}
	}
}
