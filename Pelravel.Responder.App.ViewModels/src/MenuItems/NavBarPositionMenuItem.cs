/*
 * Main-menu entry whose submenu picks the navigation bar position (right, left or top) and stores
 * the choice in user preferences. Activate reads the preferences and builds one checkable item per
 * position, checked where it matches the saved value and subscribed to this menu's handler.
 * Deactivate unsubscribes, destroys and clears the items. Checking one item unchecks the others
 * without raising their events and saves the new position through the preferences service.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Properties;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.App.ViewModels.MenuItems
{
    public class NavBarPositionMenuItem : MainMenuItemViewModel
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly IUserPreferencesService _userPreferencesService;

        public NavBarPositionMenuItem(ILogger<NavBarPositionMenuItem> logger, ILoggerFactory loggerFactory, IUserPreferencesService userPreferencesService) : base(logger, Resources.App_NavBarLocationMenuItem)
        {
            _loggerFactory = loggerFactory;
            _userPreferencesService = userPreferencesService;
        }

        public override void Activate()
        {
            base.Activate();

            var preferences = _userPreferencesService.GetUserPreferences();
            Children = CreateMenuItems(preferences);
        }

        public override void Deactivate()
        {
            base.Deactivate();

            // Items are destroyed and then removed, so Children is empty until the next Activate
            // builds fresh items from current preferences.
            Children.OfType<NavBarPositionSubMenuItem>().ForEach(DestroySubMenuItem);
            Children.Clear();
        }

        public override void ExecuteCommand()
        {
            // Top level menu item. Intentionally left blank.
        }

        private List<MenuItemViewModel> CreateMenuItems(IPreferences preferences)
        {
            return new List<MenuItemViewModel>()
            {
                CreateSubMenuItem(Resources.App_NavBarPositionRightMenuItem, NavBarPosition.Right, preferences),
                CreateSubMenuItem(Resources.App_NavBarPositionLeftMenuItem, NavBarPosition.Left, preferences),
                CreateSubMenuItem(Resources.App_NavBarPositionTopMenuItem, NavBarPosition.Top, preferences)
            };
        }

        private NavBarPositionSubMenuItem CreateSubMenuItem(string label, NavBarPosition position, IPreferences preferences)
        {
            // The comparison marks the saved position checked; for example, a saved Left gives
            // Right false, Left true, Top false.
            var navBarPositionSubMenuItem = new NavBarPositionSubMenuItem(_loggerFactory.CreateLogger<NavBarPositionSubMenuItem>(), label, position, preferences.Position == position);
            navBarPositionSubMenuItem.IsCheckedChanged += ItemOnIsCheckedChanged;
            return navBarPositionSubMenuItem;
        }

        private void DestroySubMenuItem(NavBarPositionSubMenuItem item)
        {
            item.IsCheckedChanged -= ItemOnIsCheckedChanged;
            item.Destroy();
        }

        private void ItemOnIsCheckedChanged(object sender, bool isChecked)
        {
            if (sender is NavBarPositionSubMenuItem changedItem && isChecked)
            {
                // SetIsCheckedWithoutRaise keeps the other items from firing IsCheckedChanged, so
                // only the clicked item leads to a preference update. This runs over all Children,
                // which here holds only position items.
                Children.Where(x => !Equals(x, changedItem)).ForEach(x => x.SetIsCheckedWithoutRaise(false));

                _userPreferencesService.UpdateNavBarPositionPreference(changedItem.Position);
            }
        }
    }

    public class NavBarPositionSubMenuItem : CheckableMenuItem
    {
        /// <summary>
        /// isChecked defaults to false, and the enum's numeric value doubles as the menu position.
        /// </summary>
        public NavBarPositionSubMenuItem(ILogger<NavBarPositionSubMenuItem> logger, string label, NavBarPosition position, bool isChecked = false) : base(logger, label, position: (int)position, isChecked: isChecked)
        {
            Position = position;
        }

        public NavBarPosition Position { get; }
    }
}
