/*
 * Assembles the fixed list of main menu entries from injected item view models, in groups split by
 * separators: account actions, display and device preferences, help and tooling, then sign out.
 * The whole list is handed over as one lazily built sequence. The menu view model filters it by
 * availability and manages activation, so the order here is the order shown. Separators are the
 * only entries created here, each with its own logger from the UI context's logger factory.
 */
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Global.MenuItems;
using Pelravel.Responder.App.ViewModels.Global.MenuItems.Demo;
using Pelravel.Responder.App.ViewModels.Global.MenuItems.DevTools;
using Pelravel.Responder.Core.Login.ViewModels.ResetPin;
using Pelravel.Responder.Core.Login.ViewModels.Update;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using System.Collections.Generic;

namespace Pelravel.Responder.App.ViewModels.Global.Main
{
    [UsedImplicitly]
    public class MainMenuItemsProvider : IMainMenuItemsProvider
    {
        private readonly AboutMenuItem _aboutMenuItem;
        private readonly SupportMenuItem _supportMenuItem;
        private readonly AgencySwitchMenuItem _agencySwitchMenuItem;
        private readonly MuteAudioNotificationsMenuItem _muteAudioNotificationsMenuItem;
        private readonly AppScalingMenuItem _appScalingMenuItem;
        private readonly AppUpdateMenuItem _appUpdateMenuItem;
        private readonly DemoMenuItem _demoMenuItem;
        private readonly DevToolsMenuItem _devToolsMenuItem;
        private readonly LightDarkModeMenuItem _lightDarkModeMenuItem;
        private readonly NavBarPositionMenuItem _navBarPositionMenuItem;
        private readonly PrinterChoiceMenuItem _printerChoiceMenuItem;
        private readonly ShortcutMenuItem _shortcutMenuItem;
        private readonly SignOutMenuItem _signOutMenuItem;
        private readonly ResetPinMenuItem _resetPinMenuItem;
        private readonly IUiContext _uiContext;

        /// <summary>
        /// Only stores the injected items; the UI context is kept solely so separators can be built
        /// later with its logger factory.
        /// </summary>
        public MainMenuItemsProvider(
            AboutMenuItem aboutMenuItem,
            SupportMenuItem supportItem,
            AgencySwitchMenuItem agencySwitchMenuItem,
            MuteAudioNotificationsMenuItem muteNotificationSound,
            AppScalingMenuItem appScalingMenuItem,
            AppUpdateMenuItem appUpdateMenuItem,
            DemoMenuItem demoMenuItem,
            DevToolsMenuItem devToolsMenuItem,
            LightDarkModeMenuItem lightDarkModeMenuItem,
            NavBarPositionMenuItem navBarPositionMenuItem,
            PrinterChoiceMenuItem printerChoiceMenuItem,
            ShortcutMenuItem shortcutMenuItem,
            SignOutMenuItem signOutMenuItem,
            ResetPinMenuItem resetPinMenuItem,
            IUiContext uiContext)
        {
            _aboutMenuItem = aboutMenuItem;
            _supportMenuItem = supportItem;
            _agencySwitchMenuItem = agencySwitchMenuItem;
            _muteAudioNotificationsMenuItem = muteNotificationSound;
            _appScalingMenuItem = appScalingMenuItem;
            _appUpdateMenuItem = appUpdateMenuItem;
            _demoMenuItem = demoMenuItem;
            _devToolsMenuItem = devToolsMenuItem;
            _lightDarkModeMenuItem = lightDarkModeMenuItem;
            _navBarPositionMenuItem = navBarPositionMenuItem;
            _printerChoiceMenuItem = printerChoiceMenuItem;
            _shortcutMenuItem = shortcutMenuItem;
            _signOutMenuItem = signOutMenuItem;
            _resetPinMenuItem = resetPinMenuItem;
            _uiContext = uiContext;
        }

        /// <summary>
        /// Being an iterator, the body reruns on every enumeration: injected items come back as the
        /// same instances each time, but each pass creates new separator objects. Availability is
        /// not checked here, so callers receive all 17 entries (14 items plus 3 separators) and
        /// must filter for themselves.
        /// </summary>
        public IEnumerable<MainMenuItemViewModel> MainMenuItems
        {
            get
            {
                // Account-level entries come first: update, agency switch and PIN reset.
                yield return _appUpdateMenuItem;
                yield return _agencySwitchMenuItem;
                yield return _resetPinMenuItem;

                // Add a menu seperator
                yield return CreateSeparator();

                yield return _muteAudioNotificationsMenuItem;
                yield return _lightDarkModeMenuItem;
                yield return _appScalingMenuItem;
                yield return _printerChoiceMenuItem;
                yield return _navBarPositionMenuItem;

                // Add a menu seperator
                yield return CreateSeparator();

                yield return _shortcutMenuItem;
                yield return _aboutMenuItem;
                yield return _supportMenuItem;
                yield return _demoMenuItem;
                yield return _devToolsMenuItem;

                // Add a menu seperator
                yield return CreateSeparator();

                // Sign out is always last, alone after the final separator.
                yield return _signOutMenuItem;
            }
        }

        /// <summary>
        /// Builds a fresh separator on every call with a logger typed to the separator class;
        /// nothing is cached, so separators from different enumerations are distinct objects.
        /// </summary>
        private SeparatorMainMenuItemViewModel CreateSeparator()
        {
            return new SeparatorMainMenuItemViewModel(_uiContext.LoggerFactory.CreateLogger<SeparatorMainMenuItemViewModel>(), _uiContext);
        }
    }
}
