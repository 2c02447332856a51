/*
 * Shows the main menu header and item list only when the page region's current page is an
 * IMainViewModel and the user is fully logged in. Login state changes and page region navigation
 * both call UpdateMenuVisibility. A change in visibility rebuilds or clears the item list,
 * activating or deactivating each item and hooking its AlertChanged event into HasAlert.
 * InitialiseRegion must run before the menu can turn on, because visibility reads the region's
 * current page. Destroy unhooks both events and destroys every injected item.
 */
namespace Pelravel.Responder.App.ViewModels.Main
{
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Extensions.Logging;
    using Pelravel.Responder.Core.Login.Login;
    using Pelravel.Responder.Core.Login.Permissions;
    using Pelravel.Responder.Infrastructure.Identity.User;
    using Pelravel.Responder.Infrastructure.Util.Extensions;
    using Pelravel.Responder.Infrastructure.ViewModels.Main;
    using Pelravel.Responder.Infrastructure.ViewModels.Menu;
    using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
    using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
    using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

    public class MainMenuViewModel : LoggingBaseViewModel, ITrackIsEnabled, IDestructible
    {
        private readonly IIdentitySource _identity;
        private readonly IAvailableAgenciesService _availableAgenciesService;
        /// <summary>
        /// The full injected set; shown items are a filtered subset of it, and Destroy goes through
        /// all of it.
        /// </summary>
        private readonly IEnumerable<MainMenuItemViewModel> _allMenuItems;
        private readonly ILoginManager _loginManager;

        private IRegion _pageRegion;

        private string _userName;
        private List<MainMenuItemViewModel> _menuItems;
        private bool _isMenuVisible;
        private bool _isEnabled;

        public MainMenuViewModel(
            IEnumerable<MainMenuItemViewModel> menuItems,
            ILogger<MainMenuViewModel> logger,
            ILoginManager loginManager,
            IIdentitySource identity,
            IAvailableAgenciesService availableAgenciesService)
           : base(logger)
        {
            // Starts enabled; items only receive this value later, through OnIsEnabledChanged.
            _isEnabled = true;
            _identity  = identity;
            _availableAgenciesService = availableAgenciesService;
            _allMenuItems = menuItems;
            _loginManager = loginManager;
            _loginManager.StateChanged += this.LoginManagerOnStateChanged;
        }
        
        public string UserName
        {
            get => _userName;
            private set => SetProperty(ref _userName, value);
        }

        public List<MainMenuItemViewModel> MenuItems
        {
            get => _menuItems;
            private set => SetProperty(ref _menuItems, value);
        }

        public bool IsMenuVisible
        {
            get => _isMenuVisible;
            private set
            {
                // UpdateMenuItems runs only on a real change, so items are activated once per show
                // and deactivated once per hide, keeping the AlertChanged subscriptions balanced.
                if (SetProperty(ref _isMenuVisible, value))
                {
                    UpdateMenuItems();
                }
            }
        }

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
        /// False while the menu is hidden, because MenuItems is then null.
        /// </summary>
        public bool HasAlert => this.MenuItems != null && this.MenuItems.Any(x => x.HasAlert);


        public void InitialiseRegion(IRegion pageRegion)
        {
            _pageRegion = pageRegion;
            _pageRegion.Navigated += this.PageRegionOnNavigated;
            this.UpdateMenuVisibility();
        }

        private void LoginManagerOnStateChanged(object sender, LoginStateEventArgs e)
        {
            // Handled synchronously, on whichever thread raises the login event.
            UpdateMenuVisibility();
        }

        private void PageRegionOnNavigated(object sender, NavigationEventArgs e)
        {
            UpdateMenuVisibility();
        }

        private void UpdateMenuVisibility()
        {
            // Before InitialiseRegion the region is null, so the result is false.
            var current = _pageRegion?.Current;
            var state = _loginManager.State;
            
            this.IsMenuVisible = current is IMainViewModel && state.IsFullyLoggedIn();
        }

        private void UpdateMenuItems()
        {
            if (this.IsMenuVisible)
            {
                this.UserName  = CreateUserDisplayName();
                // Unavailable items are dropped and the rest sorted by Index into a new list, so a
                // change in an item's availability takes effect only on the next show.
                this.MenuItems = _allMenuItems.Where(x => x.IsAvailable).OrderBy(x => x.Index).ToList();
                this.MenuItems?.ForEach(this.ActivateMenuItem);
            }
            else
            {
                this.UserName = string.Empty;
                // Hidden items are deactivated but not destroyed, so the next show can activate
                // them again; only Destroy destroys them.
                this.MenuItems?.ForEach(this.DeactivateMenuItem);
                this.MenuItems = null;
            }

            // Both branches change which items are shown, so the alert state is re-announced after
            // either.
            this.RaisePropertyChanged(nameof(this.HasAlert));
        }

        private void ActivateMenuItem(MainMenuItemViewModel menuItem)
        {
            menuItem.AlertChanged += MenuItemOnAlertChanged;
            menuItem.Activate();
        }

        private void DeactivateMenuItem(MainMenuItemViewModel menuItem)
        {
            menuItem.AlertChanged -= MenuItemOnAlertChanged;
            menuItem.Deactivate();
        }

        private void DestroyMenuItems(MainMenuItemViewModel menuItem)
        {
            menuItem.AlertChanged -= MenuItemOnAlertChanged;
            menuItem.Destroy();
        }

        private void MenuItemOnAlertChanged(object sender, System.EventArgs e)
        {
            this.RaisePropertyChanged(nameof(this.HasAlert));
        }

        private string CreateUserDisplayName()
        {
            var result = _identity.User.FirstAndLastNamesCombined();
            var agencies = _availableAgenciesService.AvailableAgencies;
            // Example: with two agencies and North current, the header shows the combined name
            // followed by " - North"; with one agency or a null list only the name is shown.
            if (agencies != null && agencies.Count > 1)
            {
                var currentAgencyName = _availableAgenciesService.CurrentAgencyName;
                result += " - " + currentAgencyName;
            }
                
            return result;
        }

        private void OnIsEnabledChanged()
        {
            // Only items in the current list are updated; a hidden menu has none.
            this.MenuItems?.ForEach(x => x.IsEnabled = this.IsEnabled);
        }

        public void Destroy()
        {
            if (_pageRegion != null)
            {
                _pageRegion.Navigated -= this.PageRegionOnNavigated;
            }

            _loginManager.StateChanged -= this.LoginManagerOnStateChanged;

            // Destroys every injected item, including ones never shown because they were
            // unavailable.
            _allMenuItems?.ForEach(DestroyMenuItems);
        }
    }
}
