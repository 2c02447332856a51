/*
 * Hosts the CAD area's main navigation region, registered under "CadMainRegion" in the constructor
 * and removed by the same name in Destroy. On navigation it shows the monitor view if the region
 * holds nothing yet. Whenever the current session's CAD state changes, it uses the UI dispatcher
 * to close each open dialog and the wizard recognised as CAD (tagged "CadDialogTag" or of a CAD
 * dialog type), then returns the region to its root. Destroy unhooks the session event, disposes
 * the notifier and runs the same closing step.
 */
using System.Linq;
using Pelravel.Responder.Cad.ViewModels.Dialogs;
using Pelravel.Responder.Cad.ViewModels.Notification;
using Pelravel.Responder.Infrastructure.ViewModels.Banners;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.Cad.Services.Cad;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Services;


namespace Pelravel.Responder.Cad.ViewModels
{
    public class CadViewModel : ViewModelNavigationBase
    {
        readonly ICadNotifier _cadNotificationService;
        readonly IUiContext _uiContext;
        readonly ICadCurrentSession _currentSession;

        IMultiRegion _mainRegion;

        public CadViewModel(ICadService cadService, ICadNotifier cadNotificationService, IUiContext uiContext, IOfflineBannerViewModel offlineBannerViewModel)
        {
            _cadNotificationService = cadNotificationService;
            _uiContext = uiContext;
            _currentSession = cadService.CurrentSession;
            OfflineBanner = offlineBannerViewModel;

            // The name here must match the one removed in Destroy.
            MainRegion = _uiContext.NavigationService.RegionCollection.AddRetainingRegionByName("CadMainRegion");

            _currentSession.CadStateChanged += OnCadStateChanged;
        }

        public IOfflineBannerViewModel OfflineBanner { get; }

        public IMultiRegion MainRegion
        {
            get => _mainRegion;
            private set => SetProperty(ref _mainRegion, value);
        }

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);
            // Only an empty region is sent to the monitor; later arrivals keep whatever view the
            // region already shows.
            if (MainRegion.Current == null)
            {
                MainRegion.Navigate<CadMonitorViewModel>();
            }
        }

        void OnCadStateChanged(object source, CadState state)
        {
            // The new state is not inspected; any change closes the CAD views, on the UI
            // dispatcher.
            _ = _uiContext.DispatchService.InvokeAsync(CloseCadViews);
        }

        void CloseCadViews()
        {
            // ToList takes a snapshot first, because closing a dialog changes the OpenDialogs
            // collection being enumerated.
            foreach (var d in _uiContext.DialogService
                                        .Region
                                        .OpenDialogs
                                        .Where(IsCadDialog)
                                        .ToList())
            {
                _uiContext.DialogService.Close(d);
            }

            // One CAD wizard item among the open ones is enough to close the whole wizard.
            if (_uiContext.OpenWizardItems().Any(IsCadWizardDialog))
            {
                _uiContext.DialogService.CloseWizard();
            }

            MainRegion.GoToRoot();
        }

        static bool IsCadDialog(IDialog dialog)
        {
            // The static Equals also copes with a null Tag, which simply does not match.
            return Equals(dialog.Tag, "CadDialogTag") ||
                   (dialog is ICadDialog);
        }

        static bool IsCadWizardDialog(IWizardItemViewModel item)
        {
            return Equals(item.Tag, "CadDialogTag") ||
                   (item is ICadWizardDialog);
        }

        public override void Destroy()
        {
            _currentSession.CadStateChanged -= OnCadStateChanged;
            _cadNotificationService.Dispose();
            // Runs the close step directly instead of through the dispatcher, and before the
            // region is removed.
            CloseCadViews();
            _uiContext.NavigationService.RegionCollection.RemoveRegionByName("CadMainRegion");
        }
    }
}
