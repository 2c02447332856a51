/*
 * Hosts the records screen: it adds a retaining region named WorkspaceRegion, opens the workspace
 * view there on first navigation, and turns media-import failures from the capture service into an
 * error toast. The region, the failure subscription and the records notifier are taken on here and
 * released together in Destroy, so Destroy must run or the service's event keeps a reference to
 * this instance.
 */
using System.Threading;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Records.Notifications;
using Pelravel.Responder.App.ViewModels.Records.Workspace;
using Pelravel.Responder.Core.Media.Capture.File;
using Pelravel.Responder.Infrastructure.ViewModels.Authentication;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;

namespace Pelravel.Responder.App.ViewModels.Records;

public class MainViewModel : BaseNavigationViewModel, IDisplayDismissibleAuthBanner
{
    private readonly IRegionCollection _regionCollection;
    private readonly IFileMediaCaptureService _captureService;
    private readonly IRecordsNotifier _recordsNotifier;
    public IMultiRegion MainRegion { get; }

    public MainViewModel(IRegionCollection regionCollection, IFileMediaCaptureService captureService, IUiContext uiContext,
        ILogger<MainViewModel> logger, IRecordsNotifier recordsNotifier) : base(logger, uiContext)
    {
        _regionCollection = regionCollection;
        _captureService = captureService;
        _recordsNotifier = recordsNotifier;
        MainRegion = _regionCollection.AddRetainingRegionByName("WorkspaceRegion");

        _captureService.FailureRaised += OnFileMediaCaptureFailureRaised;
    }

    /// <summary>
    /// Forwards the banner flag of whatever view is current in the region; false when that view is
    /// null or does not implement the interface.
    /// </summary>
    public bool ShowDismissibleBanner =>
        MainRegion.Current is IDisplayDismissibleAuthBanner { ShowDismissibleBanner: true };

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);

        // Navigating only while the region is empty keeps the existing workspace view on later
        // visits instead of replacing it.
        if (MainRegion.Current == null)
        {
            MainRegion.Navigate<WorkspaceViewModel>();
        }
    }

    private void OnFileMediaCaptureFailureRaised(object? sender, FailedImportEventArgs e)
    {
        // The toast is marshalled through the dispatcher so it is shown on the UI context
        // whichever thread raised the event; the call is not awaited and cannot be cancelled.
        _uiContext.DispatchService.InvokeAsync(() => { ShowMediaCaptureFailedToast(e.NumberOfFailures); },
            CancellationToken.None);
    }

    private void ShowMediaCaptureFailedToast(int numOfFailures)
    {
        // The failure count fills the resource's format placeholder, so 3 failed imports give the
        // message with 3 in it.
        var toastMessage =
            string.Format(Properties.Resources.Note_ImportMediaFailed, numOfFailures);

        _uiContext.ToastNotificationService.ShowError(toastMessage, null);
    }

    public override void Destroy()
    {
        // Teardown mirrors the constructor; the region name must match the one added, and
        // unsubscribing stops the capture service from holding this instance.
        _recordsNotifier.Destroy();
        _regionCollection.RemoveRegionByName("WorkspaceRegion");
        _captureService.FailureRaised -= OnFileMediaCaptureFailureRaised;
        base.Destroy();
    }
}
