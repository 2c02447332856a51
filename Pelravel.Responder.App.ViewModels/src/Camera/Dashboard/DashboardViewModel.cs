/*
 * Screen that holds the live view and the recordings list as child view models received through
 * the constructor. Destroy passes the call on to both children; for LiveViewModel this unhooks its
 * camera service events.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Camera.Live;
using Pelravel.Responder.App.ViewModels.Camera.Recordings;
using Pelravel.Responder.Core.Camera.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Camera.Dashboard;

public class DashboardViewModel : BaseNavigationViewModel
{
    private readonly ICameraService _cameraService;

    public DashboardViewModel(ILogger<DashboardViewModel> logger,
                              IUiContext uiContext,
                              ICameraService cameraService,
                              LiveViewModel liveViewModel,
                              CameraRecordingsViewModel recordingsViewModel) : base(logger, uiContext)
    {
        _cameraService = cameraService;
        LiveViewModel = liveViewModel;
        RecordingsViewModel = recordingsViewModel;
    }

    public LiveViewModel LiveViewModel { get; }

    public CameraRecordingsViewModel RecordingsViewModel { get; }

    public override void Destroy()
    {
        LiveViewModel.Destroy();
        RecordingsViewModel.Destroy();
    }
}
