/*
 * Hosts the CAD area's main navigation region and resets it whenever the session's CAD state
 * changes. A reset closes every CAD dialog and CAD wizard and returns the region to its root. The
 * region is created in the constructor, and on navigation it is pointed at the monitor only if it
 * has no current view. Destroy unhooks the state handler, disposes the notifier, closes CAD views
 * once more and removes the region by the same name it was created with.
 */
using System.Linq;
using Pelravel.Responder.Cad.Services.Cad;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Banners;
using Pelravel.Responder.Cad.ViewModels.Dialogs;
using Pelravel.Responder.Cad.ViewModels.Notification;
using Pelravel.Responder.Infrastructure.ViewModels.Banners;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;

namespace Pelravel.Responder.Cad.ViewModels
{
    public class CadViewModel : ViewModelNavigationBase
    {
        private readonly ICadNotifier _cadNotificationService;
        private readonly IUiContext _uiContext;
        private readonly ICadCurrentSession _currentSession;
        private IMultiRegion? _mainRegion;

        public CadViewModel(
            ICadService cadService,
            ICadNotifier cadNotificationService,
            IUiContext uiContext,
            IOfflineBannerViewModel offlineBannerViewModel,
            ICadDisconnectedBannerViewModel disconnectedBannerViewModel)
        {
            _cadNotificationService = cadNotificationService;
            _uiContext = uiContext;
            _currentSession = cadService.CurrentSession;
            OfflineBanner = offlineBannerViewModel;
            DisconnectedBanner = disconnectedBannerViewModel;
            // Created under a fixed name, which Destroy uses to remove it again.
            MainRegion = _uiContext.NavigationService.RegionCollection.AddRetainingRegionByName("CadMainRegion");
            _currentSession.CadStateChanged += OnCadStateChanged;
        }

        public IOfflineBannerViewModel OfflineBanner { get; }
        public ICadDisconnectedBannerViewModel DisconnectedBanner { get; }

        public IMultiRegion MainRegion
        {
            get => _mainRegion;
            private set => SetProperty(ref _mainRegion, value);
        }

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);
            // Navigates only when the region is empty, so returning to this screen keeps whatever
            // the region already shows.
            if (MainRegion.Current is null)
            {
                MainRegion.Navigate<CadMonitorViewModel>();
            }
        }

        private void OnCadStateChanged(object? source, CadState state)
        {
            // The new state is ignored, since any change triggers a full close, queued on the
            // dispatcher.
            _ = _uiContext.DispatchService.InvokeAsync(CloseCadViews);
        }

        private void CloseCadViews()
        {
            // ToList snapshots the open dialogs first, so closing one does not disturb the
            // enumeration of OpenDialogs.
            foreach (var dialog in _uiContext.DialogService.Region.OpenDialogs.Where(IsCadDialog).ToList())
            {
                _uiContext.DialogService.Close(dialog);
            }

            // A single CloseWizard call is made when any open wizard item counts as CAD.
            if (_uiContext.OpenWizardItems().Any(IsCadWizardDialog))
            {
                _uiContext.DialogService.CloseWizard();
            }

            // The region goes back to its root after the dialogs and wizard are closed.
            MainRegion.GoToRoot();
        }

        private static bool IsCadDialog(IDialog dialog)
        {
            // A dialog counts as CAD either by its tag string or by implementing ICadDialog.
            // Wizard items follow the same rule below.
            return Equals(dialog.Tag, "CadDialogTag") || dialog is ICadDialog;
        }

        private static bool IsCadWizardDialog(IWizardItemViewModel item)
        {
            return Equals(item.Tag, "CadDialogTag") || (item is ICadWizardDialog);
        }

        public override void Destroy()
        {
            _currentSession.CadStateChanged -= OnCadStateChanged;
            _cadNotificationService.Dispose();
            // Here the views are closed directly, not queued on the dispatcher.
            CloseCadViews();
            _uiContext.NavigationService.RegionCollection.RemoveRegionByName("CadMainRegion");
        }
    }
}
