/*
 * Backs the main page: it registers the multi-region named MainRegion with the navigation service
 * and gives it to the navigation bar so section changes are tracked. It exposes the banner, status
 * bar and bottom bar for binding. On its first arrival it opens the first available section, or
 * marks itself empty when there is none. It mirrors the print service's printing flag and shows an
 * error toast on print failures, and Destroy reverses this setup.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Global.Properties;
using Pelravel.Responder.Infrastructure.Platform.Printing;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Main;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using System;

namespace Pelravel.Responder.App.ViewModels.Global.Main
{
    public class MainViewModel : BaseLoggingViewModel, IMainViewModel, INavigationAware, IDestructible
    {
        private readonly INavigationService _navigationService;
        private readonly IPrintService _printService;
        private MainNavigationViewModel _navigationViewModel;
        private AuthBannerViewModel _authBannerViewModel;
        private StatusBarViewModel _statusBarViewModel;
        private IMultiRegion _region;
        private BottomBarRegionViewModel _bottomBarRegion;
        private bool _initialized;
        private bool _isEmpty;
        private bool _isPrinting;

        public MainViewModel(
            ILogger<MainViewModel> logger,
            IUiContext uiContext,
            IPrintService printService,
            MainNavigationViewModel mainNavigation,
            AuthBannerViewModel authBannerViewModel,
            StatusBarViewModel statusBarViewModel,
            BottomBarRegionViewModel bottomBarRegionViewModel)
            : base(logger, uiContext)
        {
            _navigationService = uiContext.NavigationService;
            // The region must exist before InitialiseRegion below, which reads it through the
            // Region property; Destroy removes it by the same name.
            _region = _navigationService.RegionCollection.AddMultiRegionByName("MainRegion");
            _bottomBarRegion = bottomBarRegionViewModel;
            _authBannerViewModel = authBannerViewModel;
            _statusBarViewModel = statusBarViewModel;
            _printService = printService;

            // Subscribed for the page's lifetime and detached only in Destroy.
            _printService.IsPrintingChanged += PrintServiceOnIsPrintingChanged;
            _printService.PrintErrorOccurred += PrintServiceOnErrorOccurred;

            _navigationViewModel = mainNavigation;
            // Wires the navigation bar to the region so its checked item follows navigation from
            // the start.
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

        public BottomBarRegionViewModel BottomBarRegionViewModel
        {
            get => _bottomBarRegion;
            private set => SetProperty(ref _bottomBarRegion, value);
        }

        /// <summary>
        /// Public setter; OnNavigatedTo sets it when there is nothing to navigate to.
        /// </summary>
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

        private void PrintServiceOnIsPrintingChanged(object sender, bool isPrinting)
        {
            IsPrinting = isPrinting;
        }

        /// <summary>
        /// The exception itself is not shown; the user sees the same print failure message for any
        /// error.
        /// </summary>
        private void PrintServiceOnErrorOccurred(object sender, Exception e)
        {
            _uiContext.ToastNotificationService.ShowError(Resources.App_PrintFailure);
        }

        /// <summary>
        /// Accepts every request, regardless of region or parameters.
        /// </summary>
        public bool IsNavigationTarget(IRegion region, NavigationParameters p)
        {
            return true;
        }

        /// <summary>
        /// The _initialized flag lets the first-section navigation run only once; later arrivals
        /// leave the current section alone. Example: with no create option and no available
        /// sections, IsEmpty becomes true and a warning is logged.
        /// </summary>
        public void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            if (!_initialized)
            {
                _initialized = true;

                if (NavigationViewModel.AnyItemAvailable)
                {
                    NavigationViewModel.NavigateFirst();
                }
                else
                {
                    _logger.LogWarning("No menu items available");
                    IsEmpty = true;
                }
            }
        }

        public void OnNavigatingFrom(IRegion region)
        {
        }

        /// <summary>
        /// Child view models are destroyed before their references are cleared. The region is then
        /// unregistered by name, and the print handlers are detached so the service no longer calls
        /// into this object.
        /// </summary>
        public void Destroy()
        {
            NavigationViewModel?.Destroy();
            NavigationViewModel = null;

            AuthBannerViewModel?.Destroy();
            AuthBannerViewModel = null;

            StatusBarViewModel?.Destroy();
            StatusBarViewModel = null;

            Region = null;

            _navigationService.RegionCollection.RemoveRegionByName("MainRegion");

            _printService.IsPrintingChanged -= PrintServiceOnIsPrintingChanged;
            _printService.PrintErrorOccurred -= PrintServiceOnErrorOccurred;
        }
    }
}
