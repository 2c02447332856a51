/*
 * Acts as the main window's view model. The constructor registers two named regions with the
 * navigation service, subscribes to print-state changes and hands the main region to the
 * navigation view model so that navigation there updates the menu. The first OnNavigatedTo either
 * opens the first menu item or switches to the empty state. Destroy tears down the child view
 * models, removes both regions by the same names and removes the print subscription.
 */
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Platform.Printing;
using Pelravel.Responder.Infrastructure.ViewModels.Main;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Main
{
    public class MainViewModel : LoggingBaseViewModel, IMainViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IPrintService _printService;

        private MainNavigationViewModel _navigationViewModel;
        private AuthBannerViewModel _authBannerViewModel;
        private StatusBarViewModel _statusBarViewModel;
        private IMultiRegion _region;
        private IRegion _bottomBarRegion;

        private bool _isEmpty;
        private bool _initialized;
        private bool _isPrinting;

        public MainViewModel(ILogger<MainViewModel> logger,
            MainNavigationViewModel mainNavigation,
            INavigationService navigationService,
            AuthBannerViewModel authBannerViewModel,
            StatusBarViewModel statusBarViewModel,
            IPrintService printService) : base(logger)
        {
            _navigationService = navigationService;
            // The region names are repeated in Destroy; both places must use the same strings, or
            // removal will not find the region.
            _region = navigationService.RegionCollection.AddMultiRegionByName("MainRegion");
            _bottomBarRegion = navigationService.RegionCollection.AddRegionByName("BottomBarRegion");

            _authBannerViewModel = authBannerViewModel;
            _statusBarViewModel = statusBarViewModel;

            _printService = printService;
            _printService.IsPrintingChanged += PrintServiceOnIsPrintingChanged;

            _navigationViewModel = mainNavigation;
            // Region is already set at this point; it is assigned just above, before the
            // navigation view model receives it.
            _navigationViewModel.InitialiseRegion(Region);
        }

        public MainNavigationViewModel NavigationViewModel
        {
            get => _navigationViewModel;
            private set => SetProperty(ref _navigationViewModel, value);
        }

        public AuthBannerViewModel AuthBannerViewModel
        {
            get => _authBannerViewModel;
            private set => SetProperty(ref _authBannerViewModel, value);
        }

        public StatusBarViewModel StatusBarViewModel
        {
            get => _statusBarViewModel;
            private set => SetProperty(ref _statusBarViewModel, value);
        }

        public IMultiRegion Region
        {
            get => _region;
            private set => SetProperty(ref _region, value);
        }

        public IRegion BottomBarRegion
        {
            get => _bottomBarRegion;
            private set => SetProperty(ref _bottomBarRegion, value);
        }

        public bool IsEmpty
        {
            get => _isEmpty;
            set => SetProperty(ref _isEmpty, value);
        }
        
        public bool IsPrinting
        {
            get => _isPrinting;
            private set => SetProperty(ref _isPrinting, value);
        }

        /// <summary>
        /// Mirrors the print service's state into a bindable property.
        /// </summary>
        private void PrintServiceOnIsPrintingChanged(object sender, bool isPrinting) =>
            IsPrinting = isPrinting;

        /// <summary>
        /// Returns true for any region and parameters.
        /// </summary>
        public bool IsNavigationTarget(IRegion region, NavigationParameters p)
        {
            return true;
        }

        public void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            // The flag makes the first-item navigation or empty-state choice happen only once,
            // however often this view is navigated to.
            if (_initialized) 
                return;
            
            _initialized = true;

            if (NavigationViewModel.AnyItemAvailable)
            {
                // Opening the first item raises a navigation in the main region, which then checks
                // the matching menu item through the handler set up in InitialiseRegion.
                NavigationViewModel.NavigateFirst();
            }
            else
            {
                _logger.LogWarning("No menu items available");
                // Marks the empty state so the view can show that no menu item is available.
                IsEmpty = true;
            }
        }

        public void OnNavigatingFrom(IRegion region)
        {
        }

        public void Destroy()
        {
            NavigationViewModel?.Destroy();
            // Each child is destroyed before its property is cleared; clearing through the setters
            // raises change notifications for the bound view.
            NavigationViewModel = null;

            AuthBannerViewModel?.Destroy();
            AuthBannerViewModel = null;

            StatusBarViewModel?.Destroy();
            StatusBarViewModel = null;

            Region = null;
            BottomBarRegion = null;
            // Removes the regions registered in the constructor, using the same names.
            _navigationService.RegionCollection.RemoveRegionByName("MainRegion");
            _navigationService.RegionCollection.RemoveRegionByName("BottomBarRegion");
            
            _printService.IsPrintingChanged -= PrintServiceOnIsPrintingChanged;
        }
    }
}
