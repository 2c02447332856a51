/*
 * Drives the main navigation bar. At construction it keeps only the menu items that are available,
 * sorts them by Index, initialises them and reads the saved bar position. After InitialiseRegion
 * is given the main region, every navigation there updates which item is checked. Enabling or
 * disabling the bar is passed on to the create item and to every menu item. Destroy removes both
 * event subscriptions and then destroys the items.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.MenuItems;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Main
{
    public class MainNavigationViewModel: ViewModelBase, ITrackIsEnabled, IDestructible
    {
        private readonly ILogger _logger;
        private readonly IUserPreferencesService _userPreferencesService;
        private IRegion _mainRegion;

        private NavBarPosition _navBarPosition;
        private bool _isEnabled;

        public MainNavigationViewModel(ILogger<MainNavigationViewModel> logger,
            MainNavigationCreateMenuItem createMenuItem,
            IEnumerable<NavigationMenuItem> menuItems,
            IUserPreferencesService userPreferencesService)
        {
            _logger = logger;
            _userPreferencesService = userPreferencesService;

            // The bar starts enabled. Because the field is set directly, OnIsEnabledChanged does
            // not run for this first value.
            _isEnabled = true;

            CreateMenuItem = createMenuItem;
            // Filtering happens once, so an item that is unavailable at construction is never
            // added to the list later.
            NavigationMenuItems = menuItems.Where(x => x.IsAvailable).OrderBy(x => x.Index).ToList();
            NavigationMenuItems.ForEach(x => x.Initialize());

            // Reads the stored position first and then subscribes, so later preference changes
            // also move the bar.
            NavBarPosition = _userPreferencesService.GetUserPreferences().Position;
            _userPreferencesService.NavBarPositionUpdated += OnNavBarPositionUpdated;
        }

        public MainNavigationCreateMenuItem CreateMenuItem { get; }
        public List<NavigationMenuItem> NavigationMenuItems { get; }

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                // SetProperty returns true only when the value changed, so setting the same value
                // again does not touch the items.
                if (SetProperty(ref _isEnabled, value)) OnIsEnabledChanged();
            }
        }

        /// <summary>
        /// True if the create item can create, or if any kept menu item still reports itself
        /// available; MainViewModel uses this to decide between navigating to the first item and
        /// showing the empty state.
        /// </summary>
        public bool AnyItemAvailable => CreateMenuItem.CanCreate() || NavigationMenuItems.Any(x => x.IsAvailable);

        public NavBarPosition NavBarPosition
        {
            get => _navBarPosition;
            set => SetProperty(ref _navBarPosition, value);
        }

        private void OnNavBarPositionUpdated(object sender, NavBarPosition newPosition)
        {
            NavBarPosition = newPosition;
        }

        /// <summary>
        /// Must be called before navigation events can update the checked item; Destroy checks for
        /// a null region in case this was never called.
        /// </summary>
        public void InitialiseRegion(IRegion region)
        {
            _mainRegion = region;
            _mainRegion.Navigated += MainRegionOnNavigated;
        }
        
        public void NavigateFirst()
        {
            // The first item is the one with the lowest Index among the available ones; with an
            // empty list nothing happens.
            NavigationMenuItems.FirstOrDefault()?.Navigate();
        }

        private void MainRegionOnNavigated(object? sender, NavigationEventArgs e)
        {
            _logger.LogInformation("Updating selected navigation menu item");

            foreach (var notificationType in NavigationMenuItems)
                notificationType.IsChecked = _mainRegion.Current != null && notificationType.IsNavigationType(_mainRegion.Current.GetType());
        }

        private void OnIsEnabledChanged()
        {
            CreateMenuItem.IsEnabled = IsEnabled;
            NavigationMenuItems.ForEach(x => x.IsEnabled = IsEnabled);
        }

        public void Destroy()
        {
            _logger.LogInformation("Destroying the navigation viewmodel");

            if (_mainRegion != null)
                _mainRegion.Navigated -= MainRegionOnNavigated;

            _userPreferencesService.NavBarPositionUpdated -= OnNavBarPositionUpdated;

            // Event handlers are removed before the items are destroyed, so no further navigation
            // or preference event reaches items that were already torn down.
            NavigationMenuItems?.ForEach(x => { x.Destroy(); });
            CreateMenuItem?.Destroy();
        }
    }
}
