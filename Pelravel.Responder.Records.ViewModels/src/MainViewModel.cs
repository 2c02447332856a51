/*
 * Hosts the workspace region of the records screen and reports media-import failures as error
 * toasts. The constructor registers a retaining region named "WorkspaceRegion" and subscribes to
 * the capture service's failure event. The first navigation to this view model fills that region
 * with the workspace. Destroy removes the region and the subscription again. The
 * dismissible-banner flag is read from whatever view model is current in the region.
 */
using Pelravel.Responder.Core.Media.Capture.File;
using Pelravel.Responder.Infrastructure.ViewModels.Authentication;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Records.ViewModels.Workspace;
using Properties = Pelravel.Responder.Records.ViewModels.Properties.Resources;

namespace Pelravel.Responder.Records.ViewModels
{
    public class MainViewModel : ViewModelNavigationBase, IDisplayDismissibleAuthBanner
    {
        private readonly IRegionCollection _regionCollection;
        private readonly IFileMediaCaptureService _captureService;
        private readonly IUiContext _uiContext;
        public IMultiRegion MainRegion { get; }

        public MainViewModel(
            IRegionCollection regionCollection,
            IFileMediaCaptureService captureService,
            IUiContext uiContext)
        {
            _regionCollection = regionCollection;
            _captureService = captureService;
            _uiContext = uiContext;
            // The same region name is removed in Destroy, so the two strings must stay in step.
            MainRegion = _regionCollection.AddRetainingRegionByName("WorkspaceRegion");

            _captureService.FailureRaised += OnFileMediaCaptureFailureRaised;
        }

        /// <summary>
        /// False when the region has no current view model or the current one does not implement
        /// the banner interface.
        /// </summary>
        public bool ShowDismissibleBanner =>
            MainRegion.Current is IDisplayDismissibleAuthBanner authBanner && authBanner.ShowDismissibleBanner;

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);
            // The guard on Current keeps a repeated navigation to this view model from replacing
            // the workspace already shown in the region.
            if (MainRegion.Current == null)
            {
                MainRegion.Navigate<WorkspaceViewModel>();
            }
        }

        private void OnFileMediaCaptureFailureRaised(object sender, FailedImportEventArgs e)
        {
            // The toast is queued through the dispatch service instead of being shown on the
            // thread that raised the event.
            _uiContext.DispatchService.InvokeAsync(() =>
            {
                ShowMediaCaptureFailedToast(e.NumberOfFailures);
            });
        }

        private void ShowMediaCaptureFailedToast(int numOfFailures)
        {
            // Note_ImportMediaFailed is a format string whose first placeholder receives the
            // failure count, for example 3.
            var errorMessage = string.Format(Properties.Note_ImportMediaFailed, numOfFailures);
            _uiContext.ToastNotificationService.ShowError(errorMessage);
        }

        public override void Destroy()
        {
            _regionCollection.RemoveRegionByName("WorkspaceRegion");
            // Unhooking the handler stops toasts from being raised for a destroyed view model.
            _captureService.FailureRaised -= OnFileMediaCaptureFailureRaised;

            base.Destroy();
        }
    }
}
