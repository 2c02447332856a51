/*
 * Shows an authentication banner while the comms state reports not authenticated, and lets the
 * user dismiss it only while the page last navigated to in a watched region asks for a dismissible
 * banner. It watches each region the navigation service adds after construction, hooking the
 * region's Navigated event and unhooking it on removal or in Destroy. Navigation sets
 * IsDismissible, the dismiss command sets IsDismissed, and a comms state change while still
 * unauthenticated clears IsDismissed. Each of these paths ends in UpdateVisibility, which reads
 * only the comms state and the two flags.
 */
namespace Pelravel.Responder.App.ViewModels.Main
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Extensions.Logging;
    using Pelravel.Responder.Infrastructure.ViewModels.Authentication;
    using Pelravel.Responder.Infrastructure.ViewModels.Comms;
    using Pelravel.Responder.Infrastructure.ViewModels.Context;
    using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
    using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
    using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
    using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

    public class AuthBannerViewModel : LoggingBaseViewModel,
        IDestructible
    {
        private readonly IUiContext _uiContext;
        /// <summary>
        /// Regions currently hooked, kept so Destroy can unhook the ones that were never removed.
        /// </summary>
        private readonly List<IRegion> _regions = new List<IRegion>();

        private bool _isDismissible;
        private bool _isDismissed;
        private ActionCommand _dismissCommand;
        private bool _isVisible;

        public AuthBannerViewModel(
            ILogger<AuthBannerViewModel> logger,
            ICommsStateViewModel commsState,
            IUiContext uiContext)
            : base(logger)
        {
            _uiContext = uiContext;

            this.CommState             =  commsState;
            this.CommState.StateChanged += this.CommStateOnStateChanged;

            // Regions that already exist are not enumerated here, so only regions added from now
            // on are watched.
            _uiContext.NavigationService.RegionCollection.RegionAdded   += RegionCollectionOnRegionAdded;
            _uiContext.NavigationService.RegionCollection.RegionRemoved += RegionCollectionOnRegionRemoved;

            // Both flags start false, so the initial visibility comes from the comms state alone.
            this.UpdateVisibility();
        }

        public ICommsStateViewModel CommState { get; }

        public bool IsVisible
        {
            get => _isVisible;
            private set => SetProperty(ref _isVisible, value);
        }

        public bool IsDismissible
        {
            get => _isDismissible;
            private set
            {
                if (SetProperty(ref _isDismissible, value))
                {
                    // Lets the command re-query CanExecute, which reads IsDismissible; reading
                    // DismissCommand here creates the command if it does not exist yet.
                    DismissCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool IsDismissed
        {
            get => _isDismissed;
            private set => SetProperty(ref _isDismissed, value);
        }

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public ActionCommand DismissCommand => _dismissCommand ?? (_dismissCommand = new ActionCommand(Dismiss, () => this.IsDismissible));

        private void RegionCollectionOnRegionRemoved(object sender, IRegion region)
        {
            region.Navigated -= this.RegionOnNavigated;
            _regions.Remove(region);
        }

        private void RegionCollectionOnRegionAdded(object sender, IRegion region)
        {
            region.Navigated += this.RegionOnNavigated;
            _regions.Add(region);
        }

        private void RegionOnNavigated(object sender, NavigationEventArgs e)
        {
            if (sender is IRegion region)
            {
                // The region that navigated last decides: a page that is not
                // IDisplayDismissibleAuthBanner, or whose ShowDismissibleBanner is false, makes
                // the banner non-dismissible.
                this.IsDismissible = region.Current is IDisplayDismissibleAuthBanner provider && provider.ShowDismissibleBanner;
                this.UpdateVisibility();
            }
        }

        private void CommStateOnStateChanged(object sender, EventArgs e)
        {
            if (this.CommState.NotAuthenticated)
            {
                // Any state change while still unauthenticated brings a dismissed banner back.
                this.IsDismissed = false;
            }

            this.UpdateVisibility();
        }

        private void Dismiss()
        {
            // Repeats the CanExecute check, so a call while not dismissible changes nothing.
            if (this.IsDismissible)
            {
                this.IsDismissed = true;
                this.UpdateVisibility();
            }
        }

        private void UpdateVisibility()
        {
            // Example: unauthenticated and dismissed on a dismissible page gives false; navigating
            // to a non-dismissible page gives true, and returning to a dismissible one hides it
            // again because IsDismissed stays set.
            this.IsVisible               = this.CommState.NotAuthenticated && !(_isDismissible && _isDismissed);
        }

        public void Destroy()
        {
            this.CommState.StateChanged -= this.CommStateOnStateChanged;

            _uiContext.NavigationService.RegionCollection.RegionAdded   -= RegionCollectionOnRegionAdded;
            _uiContext.NavigationService.RegionCollection.RegionRemoved -= RegionCollectionOnRegionRemoved;

            // Unhooks every region still tracked; the list is cleared afterwards.
            foreach (var region in _regions)
            {
                region.Navigated -= this.RegionOnNavigated;
            }

            _regions.Clear();
        }
    }
}
