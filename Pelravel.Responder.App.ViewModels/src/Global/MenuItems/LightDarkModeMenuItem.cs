/*
 * Menu entry that toggles between light and dark mode. Its label always names the mode the user
 * would switch to.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Global.Properties;
using Pelravel.Responder.Core.Preferences.ViewModels.LightDarkMode;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems
{
    public class LightDarkModeMenuItem : MainMenuItemViewModel
    {
        private readonly ILightDarkModeViewModel _lightDarkMode;

        public LightDarkModeMenuItem(ILightDarkModeViewModel lightDarkMode, ILogger<LightDarkModeMenuItem> logger, IUiContext uiContext)
            : base(logger, uiContext, GetLabel(lightDarkMode))
        {
            _lightDarkMode = lightDarkMode;
        }

        public override string AutomationId => "MainMenuLightDarkMode";

        public override void Activate()
        {
            // Re-reads the mode on activation, in case it changed elsewhere while the menu was
            // closed. The base Activate is not called.
            Label = GetLabel(_lightDarkMode);
        }

        public override void ExecuteCommand() 
        {
            ToggleLightDark();
        }

        private void ToggleLightDark()
        {
            _lightDarkMode.Toggle();

            Label = GetLabel(_lightDarkMode);
        }

        private static string GetLabel(ILightDarkModeViewModel lightDarkMode)
        {
            // When light mode is selected, the label offers dark mode, and the other way round.
            if (lightDarkMode.IsLightModeSelected)
                return Global.Properties.Resources.App_ToggleDarkMenuItem;

            return Global.Properties.Resources.App_ToggleLightMenuItem;
        }
    }
}
