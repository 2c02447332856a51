/*
 * Combines the overall sync status with one row each for forms, notes and media, in that order.
 * This view model follows the global aggregator, while each row follows its own aggregator from
 * IGlobalSyncStatus. Rows take only the monitoring mode from the parent, and their status text
 * falls back to the default, except media, which always uses upload wording. Destroy unregisters
 * the parent before destroying every row.
 */
using System.Collections.Generic;
using Pelravel.Responder.App.Services.Records.Sync;
using Pelravel.Responder.Core.Configuration.Extensions;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Infrastructure.ViewModels.Banners;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;

namespace Pelravel.Responder.App.ViewModels.Records.Sync;

public class GlobalSyncViewModel : BaseSyncViewModel, IGlobalSyncViewModel
{
    private const string FormIcon = "IconCitation";
    private const string EvidenceIcon = "IconAttachment";

    /// <summary>
    /// Uses default options, so this instance monitors total sync in both directions.
    /// </summary>
    public GlobalSyncViewModel(IGlobalSyncStatus syncStatus, IUiContext uiContext, IOfflineBannerViewModel offlineBannerViewModel, IFeatureService featureService) :
        this(syncStatus, uiContext, offlineBannerViewModel, new SyncOptions(), featureService)
    {
    }

    /// <summary>
    /// Lets subclasses choose the monitoring mode, and every row is built with that same mode.
    /// </summary>
    protected GlobalSyncViewModel(IGlobalSyncStatus syncStatus, IUiContext uiContext, IOfflineBannerViewModel offlineBannerViewModel, SyncOptions syncOptions, IFeatureService featureService) : base(syncStatus, uiContext, syncOptions)
    {
        SyncList = new List<SyncViewModel>();
        OfflineBanner = offlineBannerViewModel;

        AddSyncToList(CreateFormsSync(syncStatus.FormsSync, uiContext, syncOptions));
        AddSyncToList(CreateNotesSync(syncStatus.NotesSync, uiContext, syncOptions, featureService));
        AddSyncToList(CreateEvidenceSync(syncStatus.EvidenceSync, uiContext, syncOptions));

        // Fills the status values right away instead of waiting for the first aggregator callback.
        Refresh();
    }

    public IOfflineBannerViewModel OfflineBanner { get; }
    public string Header => Properties.Resources.Notes_OverallSyncHeader;
    public List<SyncViewModel> SyncList { get; }

    /// <summary>
    /// Sealed so that no subclass override runs when the constructor calls this method.
    /// </summary>
    protected sealed override void Refresh()
    {
        base.Refresh();
    }

    private void AddSyncToList(SyncViewModel sync)
    {
        SyncList.Add(sync);
    }

    private void DestroySync(SyncViewModel sync)
    {
        sync.Destroy();
    }

    public override void Destroy()
    {
        base.Destroy();

        SyncList.ForEach(DestroySync);
    }

    private static SyncViewModel CreateNotesSync(ISyncStatusAggregator aggregator, IUiContext uiContext, SyncOptions globalSyncOptions, IFeatureService featureService)
    {
        // The feature service chooses between note wording and collection wording for the labels,
        // singular first and plural second.
        return new SyncViewModel(featureService.GetNoteIconName(), featureService.ChooseNote(Properties.Resources.Notes_Note, Properties.Resources.Notes_Collection),
            featureService.ChooseNote(Properties.Resources.Notes_Notes, Properties.Resources.Notes_Collections), aggregator, uiContext,
            new SyncOptions { MonitoringMode = globalSyncOptions.MonitoringMode });
    }

    private static SyncViewModel CreateFormsSync(ISyncStatusAggregator aggregator, IUiContext uiContext, SyncOptions globalSyncOptions)
    {
        return new SyncViewModel(FormIcon, Properties.Resources.Records_Form, Properties.Resources.Records_Forms,
            aggregator, uiContext, new SyncOptions { MonitoringMode = globalSyncOptions.MonitoringMode });
    }

    private static SyncViewModel CreateEvidenceSync(ISyncStatusAggregator aggregator, IUiContext uiContext, SyncOptions globalSyncOptions)
    {
        // Upload wording is used even when the parent monitors total sync.
        return new SyncViewModel(EvidenceIcon, Properties.Resources.Records_MediaItem, Properties.Resources.Records_MediaItems,
            aggregator, uiContext,
            new SyncOptions { MonitoringMode = globalSyncOptions.MonitoringMode, StatusTextFunc = status => status.ToUploadSyncStatusText() });
    }
}
