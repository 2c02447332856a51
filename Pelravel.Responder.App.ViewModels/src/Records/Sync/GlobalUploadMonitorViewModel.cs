/*
 * Gives the same forms, notes and media summary as the global sync view but fixed to upload
 * monitoring, so the status, IsActive and every row's count reflect uploads only; the sign-out
 * view model reads its IsActive to hold sign-out back.
 */
using Pelravel.Responder.App.Services.Records.Sync;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Infrastructure.ViewModels.Banners;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Records.Sync;

public class GlobalUploadMonitorViewModel : GlobalSyncViewModel
{
    public GlobalUploadMonitorViewModel(IGlobalSyncStatus syncStatus, IUiContext uiContext, IOfflineBannerViewModel offlineBannerViewModel, IFeatureService featureService) :
        base(syncStatus, uiContext, offlineBannerViewModel, new SyncOptions { MonitoringMode = MonitoringMode.Upload }, featureService)
    {
    }
}
