/*
 * Menu item that switches between light and dark mode and stores the choice as a user preference.
 * Activate loads the stored preference into the shared light/dark view model; each command toggles
 * it, saves the new value and refreshes the label.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.DarkMode;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.App.ViewModels.Properties;

namespace Pelravel.Responder.App.ViewModels.MenuItems
{
    public class LightDarkModeMenuItem : MainMenuItemViewModel
    {
        private readonly ILightDarkModeViewModel _lightDarkMode;
        private readonly IUserPreferencesService _userPreferencesService;

        public LightDarkModeMenuItem(
            ILightDarkModeViewModel lightDarkMode,
            ILogger<LightDarkModeMenuItem> logger,
            IUserPreferencesService userPreferencesService
        )
            : base(logger, GetLabel(lightDarkMode), 2)
        {
            _lightDarkMode = lightDarkMode;
            _userPreferencesService = userPreferencesService;
        }

        public override void Activate()
        {
            var preferences = _userPreferencesService.GetUserPreferences();
            _lightDarkMode.Set(preferences.IsLightMode);
            Label = GetLabel(_lightDarkMode);
        }

        public override void ExecuteCommand()
        {
            ToggleLightDark();
        }

        private void ToggleLightDark()
        {
            _lightDarkMode.Toggle();
            // The preference is saved after the toggle, so the stored value matches the mode now
            // shown.
            _userPreferencesService.UpdateLightModePreference(_lightDarkMode.IsLightModeSelected);
            Label = GetLabel(_lightDarkMode);
        }

        private static string GetLabel(ILightDarkModeViewModel lightDarkMode)
        {
            // The label names the mode the item switches to: with light mode selected it shows the
            // dark-mode text.
            return lightDarkMode.IsLightModeSelected
                ? Resources.App_ToggleDarkMenuItem
                : Resources.App_ToggleLightMenuItem;
        }
    }
}
