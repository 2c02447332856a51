/*
 * Holds the navigation bar: its create entry, the available section items in index order, which
 * item is checked and where the bar sits. Items are filtered, sorted and initialised once at
 * construction. After InitialiseRegion, each navigation in the main region updates the checked
 * flags. The bar position is copied from the preference view model and then kept in step through
 * its update event until Destroy unsubscribes.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Global.MenuItems;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Core.Preferences.ViewModels.NavBar;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.App.ViewModels.Global.Main
{
    public class MainNavigationViewModel : BaseViewModel, ITrackIsEnabled, IDestructible
    {
        private readonly ILogger _logger;
        private readonly INavigationBarPositionViewModel _navBarPositionViewModel;
        private IRegion _mainRegion;
        private NavBarPosition _navBarPosition;
        private bool _isEnabled;

        public MainNavigationViewModel(
            ILogger<MainNavigationViewModel> logger,
            MainNavigationCreateMenuItem createMenuItem,
            IEnumerable<NavigationMenuItem> menuItems,
            INavigationBarPositionViewModel navBarPositionViewModel)
        {
            _logger = logger;
            _navBarPositionViewModel = navBarPositionViewModel;
            _isEnabled = true;

            CreateMenuItem = createMenuItem;
            // Availability is checked once here, so an item that becomes available later is not
            // added. Example: items with Index 3, 1 and 2, where the Index 2 item is unavailable,
            // give the list [1, 3].
            NavigationMenuItems = menuItems.Where(x => x.IsAvailable)
                .OrderBy(x => x.Index)
                .ToList();

            // Initialisation runs only after filtering, so unavailable items are never initialised
            // here.
            NavigationMenuItems.ForEach(x => x.Initialize());

            // The current position is read before subscribing, so the bar starts in the saved
            // place.
            NavBarPosition = _navBarPositionViewModel.Position;
            _navBarPositionViewModel.NavBarPositionUpdated += OnNavBarPositionUpdated;
        }

        public MainNavigationCreateMenuItem CreateMenuItem { get; }

        public List<NavigationMenuItem> NavigationMenuItems { get; }

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (SetProperty(ref _isEnabled, value))
                {
                    OnIsEnabledChanged();
                }
            }
        }

        /// <summary>
        /// True whenever the create entry can create. Otherwise it depends on the sections kept at
        /// construction still reporting available; an empty list with no create option gives false.
        /// </summary>
        public bool AnyItemAvailable
        {
            get
            {
                if (!CreateMenuItem.CanCreate())
                {
                    return NavigationMenuItems.Any(x => x.IsAvailable);
                }

                return true;
            }
        }

        public NavBarPosition NavBarPosition
        {
            get => _navBarPosition;
            set => SetProperty(ref _navBarPosition, value);
        }

        private void OnNavBarPositionUpdated(object sender, NavBarPosition newPosition)
        {
            NavBarPosition = newPosition;
        }

        public void InitialiseRegion(IRegion region)
        {
            _mainRegion = region;
            _mainRegion.Navigated += MainRegionOnNavigated;
        }

        /// <summary>
        /// Navigates to the section with the lowest Index; does nothing if the list is empty.
        /// </summary>
        public void NavigateFirst()
        {
            NavigationMenuItems.FirstOrDefault()?.Navigate();
        }

        private void MainRegionOnNavigated(object sender, NavigationEventArgs e)
        {
            _logger.LogInformation("Updating selected navigation menu item");

            // Update the state of each menu navigation item with regards to whether it is the one that we've navigated to
            foreach (var item in NavigationMenuItems)
            {
                // Exactly the items whose navigation type matches the current page's runtime type
                // are checked; with no current page, all are cleared.
                item.IsChecked = _mainRegion.Current != null && item.IsNavigationType(_mainRegion.Current.GetType());
            }
        }

        /// <summary>
        /// Applies to the create entry and every section item together.
        /// </summary>
        private void OnIsEnabledChanged()
        {
            CreateMenuItem.IsEnabled = IsEnabled;
            NavigationMenuItems.ForEach(x => x.IsEnabled = IsEnabled);
        }

        /// <summary>
        /// Event handlers are detached before the items are destroyed; this is also the only place
        /// the position subscription is released.
        /// </summary>
        public void Destroy()
        {
            _logger.LogInformation("Destroying the navigation viewmodel");

            if (_mainRegion != null)
            {
                _mainRegion.Navigated -= MainRegionOnNavigated;
            }

            _navBarPositionViewModel.NavBarPositionUpdated -= OnNavBarPositionUpdated;

            NavigationMenuItems?.ForEach(x => x.Destroy());
            CreateMenuItem?.Destroy();
        }
    }
}
