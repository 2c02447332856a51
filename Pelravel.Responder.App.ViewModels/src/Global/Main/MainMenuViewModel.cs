/*
 * Drives the main menu header and item list, showing them only when the current page in the page
 * region is a main view model and the user is fully logged in. Login state changes and page region
 * navigation both feed UpdateMenuVisibility. A change in the resulting visibility rebuilds or
 * tears down the item collection, activating or deactivating each item and wiring its alert event
 * into HasAlert. InitialiseRegion must be called with the page region before the menu can become
 * visible, since visibility checks the region's current page.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.Permissions;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Main;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using System.Linq;

namespace Pelravel.Responder.App.ViewModels.Global.Main
{
    public class MainMenuViewModel : BaseLoggingViewModel, ITrackIsEnabled, IDestructible
    {
        private readonly IIdentitySource _identity;
        private readonly IAvailableAgenciesService _availableAgenciesService;
        private readonly System.Collections.Generic.IEnumerable<MainMenuItemViewModel> _allMenuItems;
        private readonly ILoginManager _loginManager;
        private IRegion _pageRegion;
        private string _userName;
        private MenuItemCollection<MainMenuItemViewModel> _menuItems;
        private bool _isMenuVisible;
        private bool _isEnabled;
        private string _agencyName;

        public MainMenuViewModel(
            IMainMenuItemsProvider mainMenuItemsProvider,
            ILogger<MainMenuViewModel> logger,
            IUiContext uiContext,
            ILoginManager loginManager,
            IIdentitySource identity,
            IAvailableAgenciesService availableAgenciesService)
            : base(logger, uiContext)
        {
            // Starts enabled; the value reaches items only through later changes, via
            // OnIsEnabledChanged.
            _isEnabled = true;

            _identity = identity;
            _availableAgenciesService = availableAgenciesService;
            // Stored as the sequence itself, not a copied list, so each later Where or ForEach
            // enumerates it again.
            _allMenuItems = mainMenuItemsProvider.MainMenuItems;
            _loginManager = loginManager;

            _loginManager.StateChanged += LoginManagerOnStateChanged;
        }

        public string UserName
        {
            get => _userName;
            private set => SetProperty(ref _userName, value);
        }

        public string AgencyName
        {
            get => _agencyName;
            private set => SetProperty(ref _agencyName, value);
        }

        public MenuItemCollection<MainMenuItemViewModel> MenuItems
        {
            get => _menuItems;
            private set => SetProperty(ref _menuItems, value);
        }

        public bool IsMenuVisible
        {
            get => _isMenuVisible;
            // The equality guard means items are activated once per show and deactivated once per
            // hide, which keeps the AlertChanged subscriptions balanced. UpdateMenuItems runs
            // before the change notification, so bound views see the new header and items
            // together.
            private set
            {
                if (!Equals(_isMenuVisible, value))
                {
                    _isMenuVisible = value;
                    UpdateMenuItems();
                    RaisePropertyChanged(nameof(IsMenuVisible));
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
        /// False while the menu is hidden, because MenuItems is then null; otherwise true if any
        /// shown item reports an alert.
        /// </summary>
        public bool HasAlert => MenuItems?.Any(x => x.HasAlert) == true;

        /// <summary>
        /// Must be called before the menu can turn on: until then the region is null, so
        /// UpdateMenuVisibility always computes false.
        /// </summary>
        public void InitialiseRegion(IRegion pageRegion)
        {
            _pageRegion = pageRegion;
            _pageRegion.Navigated += PageRegionOnNavigated;

            UpdateMenuVisibility();
        }

        /// <summary>
        /// The login state change is posted through the dispatch service instead of updating
        /// visibility inside the event handler.
        /// </summary>
        private void LoginManagerOnStateChanged(object sender, LoginStateEventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(UpdateMenuVisibility);
        }

        private void PageRegionOnNavigated(object sender, NavigationEventArgs e)
        {
            UpdateMenuVisibility();
        }

        /// <summary>
        /// Example: fully logged in but on a page that is not an IMainViewModel gives false and
        /// hides the menu; returning to the main page flips it back and rebuilds the items.
        /// </summary>
        private void UpdateMenuVisibility()
        {
            var vm = _pageRegion?.Current;
            var state = _loginManager.State;

            IsMenuVisible = vm is IMainViewModel && state.IsFullyLoggedIn();
        }

        private void UpdateMenuItems()
        {
            if (IsMenuVisible)
            {
                UserName = _identity.User.FirstAndLastNamesCombined();
                AgencyName = _availableAgenciesService.CurrentAgencyName;

                // Filter out menu items that we shouldn't see
                MenuItems = new MenuItemCollection<MainMenuItemViewModel>(_allMenuItems.Where(x => x.IsAvailable));
                // Each item gets its alert handler attached before Activate, so an alert raised
                // during activation already updates HasAlert.
                MenuItems?.ForEach(ActivateMenuItem);

                _logger.LogInformation("Activated main menu");
            }
            else
            {
                UserName = string.Empty;
                AgencyName = string.Empty;
                // Items are detached and deactivated before the collection is destroyed. The
                // collection is then dropped, so HasAlert and OnIsEnabledChanged treat the menu as
                // empty.
                MenuItems?.ForEach(DeactivateMenuItem);

                MenuItems?.Destroy();
                MenuItems = null;

                _logger.LogInformation("Deactivated main menu");
            }

            // Raised in both branches because the item set, and with it the alert state, changes
            // either way.
            RaisePropertyChanged(nameof(HasAlert));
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
            RaisePropertyChanged(nameof(HasAlert));
        }

        /// <summary>
        /// Only reaches items in the current collection; a hidden menu has none.
        /// </summary>
        private void OnIsEnabledChanged()
        {
            MenuItems?.ForEach(x => x.IsEnabled = IsEnabled);
        }

        /// <summary>
        /// Destroys every item from the full sequence, including ones filtered out as unavailable
        /// and never shown.
        /// </summary>
        public void Destroy()
        {
            if (_pageRegion != null)
            {
                _pageRegion.Navigated -= PageRegionOnNavigated;
            }

            _loginManager.StateChanged -= LoginManagerOnStateChanged;

            _allMenuItems?.ForEach(DestroyMenuItems);
        }
    }
}
