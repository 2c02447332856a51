/*
 * Mirrors a media note item's sync state and its evidence upload progress into bindable properties
 * and two display texts. The constructor subscribes to the note item's sync-status summary and to
 * three upload monitor events, then takes a first snapshot through Initialise. Each handler hands
 * its refresh to the UI context's dispatch service instead of updating bound properties inside the
 * callback. Every refresh rebuilds the short and expanded texts from the current sync status,
 * upload stage and both file sizes. Destroy must be called to drop all four subscriptions.
 */
using System;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Core.Media.Upload;
using Pelravel.Responder.Infrastructure.Util.File;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Records.Services.Model.Note.Items;
using Pelravel.Responder.Records.ViewModels.Sync;

namespace Pelravel.Responder.Records.ViewModels.Notes.Items;

public class MediaNoteItemSyncViewModel : ViewModelBase, ISyncStatusSummaryListener, IDestructible
{
    private readonly IMediaNoteItem _mediaNoteItem;
    private readonly IUiContext _uiContext;

    private SyncStatus _syncStatus;
    private EvidenceUploadStage _uploadStage;
    private FileSize _originalFileSize;
    private FileSize _uploadedFileSize;
    private string _syncStatusText;
    private string _expandedSyncStatusText;

    /// <summary>
    /// Raised only when SyncStatus actually changes value, after the IsSynced notification has been
    /// sent.
    /// </summary>
    public event EventHandler SyncStatusChanged;

    public MediaNoteItemSyncViewModel(IMediaNoteItem mediaNoteItem, IUiContext uiContext)
    {
        _mediaNoteItem = mediaNoteItem;
        _uiContext = uiContext;

        _mediaNoteItem.SyncStatusSummary.RegisterForStateChange(this);
        _mediaNoteItem.EvidenceItem.UploadMonitor.StateChanged += UploadMonitorOnStateChanged;
        _mediaNoteItem.EvidenceItem.UploadMonitor.OriginalFileSizeChanged += MonitorOriginalFileSizeChanged;
        _mediaNoteItem.EvidenceItem.UploadMonitor.UploadedFileSizeChanged += MonitorOnUploadedFileSizeChanged;

        // Initialise runs after the subscriptions are in place, so a change that arrives during
        // construction still triggers a dispatched refresh.
        Initialise();
    }

    private void Initialise()
    {
        // Each of the three updates recomputes the texts, so the last call sees the status, stage
        // and both sizes together.
        UpdateSyncStatus();
        UpdateOriginalFileSize();
        UpdateFileSize();
    }

    public SyncStatus SyncStatus
    {
        get => _syncStatus;
        private set
        {
            // SetProperty returns true only on a real change, so IsSynced and SyncStatusChanged
            // are not raised for a repeated value.
            if (SetProperty(ref _syncStatus, value))
            {
                RaisePropertyChanged(nameof(IsSynced));
                SyncStatusChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public EvidenceUploadStage UploadStage
    {
        get => _uploadStage;
        private set => SetProperty(ref _uploadStage, value);
    }

    public string SyncStatusText
    {
        get => _syncStatusText;
        private set => SetProperty(ref _syncStatusText, value);
    }

    public string ExpandedSyncStatusText
    {
        get => _expandedSyncStatusText;
        private set => SetProperty(ref _expandedSyncStatusText, value);
    }


    public bool IsSynced => SyncStatus == SyncStatus.Synced;

    public FileSize OriginalFileSize
    {
        get => _originalFileSize;
        private set
        {
            if (SetProperty(ref _originalFileSize, value))
            {
                RaisePropertyChanged(nameof(HasOriginalFileSize));
            }
        }
    }

    public FileSize UploadedFileSize
    {
        get => _uploadedFileSize;
        private set => SetProperty(ref _uploadedFileSize, value);
    }

    /// <summary>
    /// False for a null size and for zero bytes, so a reported size of 0 is treated as no size.
    /// </summary>
    public bool HasOriginalFileSize => OriginalFileSize != null && OriginalFileSize.Bytes > 0;

    public void OnSyncStatusChanged(ISyncStatusSummary item)
    {
        _uiContext.DispatchService.InvokeAsync(UpdateSyncStatus);
    }

    private void UploadMonitorOnStateChanged(object sender, EventArgs e)
    {
        _uiContext.DispatchService.InvokeAsync(UpdateSyncStatus);
    }

    private void MonitorOriginalFileSizeChanged(object sender, EventArgs e)
    {
        _uiContext.DispatchService.InvokeAsync(UpdateOriginalFileSize);
    }

    private void MonitorOnUploadedFileSizeChanged(object sender, EventArgs e)
    {
        _uiContext.DispatchService.InvokeAsync(UpdateFileSize);
    }

    private void UpdateSyncStatus()
    {
        SyncStatus = _mediaNoteItem.SyncStatusSummary.SyncStatus;
        // The stage is read alongside the status so the text is built from a matching pair.
        UploadStage = _mediaNoteItem.EvidenceItem.UploadMonitor.Stage;

        UpdateSyncText();
    }

    private void UpdateSyncText()
    {
        var syncStatus = SyncStatus;
        var uploadStage = UploadStage;

        // Upload wording is used only while the item is not synced and the upload is in an
        // intermediate stage. Example: NotSynced with stage None or Complete, or Synced with any
        // stage, falls back to the sync status text.
        if (syncStatus == SyncStatus.NotSynced && uploadStage is not (EvidenceUploadStage.None
                                                                      or EvidenceUploadStage.Complete))
        {
            SyncStatusText = uploadStage.ToUploadSyncStatusText();
            // The expanded form also receives the uploaded and original sizes.
            ExpandedSyncStatusText = uploadStage.ToUploadSyncStatusTextExtended(UploadedFileSize, OriginalFileSize);
        }
        else
        {
            SyncStatusText = syncStatus.ToUploadSyncStatusText();
            // In the fallback case there is no extended wording, so both texts are identical.
            ExpandedSyncStatusText = SyncStatusText;
        }
    }

    private void UpdateOriginalFileSize()
    {
        OriginalFileSize = _mediaNoteItem.EvidenceItem.UploadMonitor.OriginalFileSize;
        // Size changes rebuild the text because the expanded upload text includes the sizes.
        UpdateSyncText();
    }

    private void UpdateFileSize()
    {
        UploadedFileSize = _mediaNoteItem.EvidenceItem.UploadMonitor.UploadedFileSize;
        UpdateSyncText();
    }

    public void Destroy()
    {
        // Each subscription made in the constructor is undone here; a missing one would keep this
        // view model referenced by the monitor.
        _mediaNoteItem.SyncStatusSummary.UnRegisterForStateChange(this);
        _mediaNoteItem.EvidenceItem.UploadMonitor.StateChanged -= UploadMonitorOnStateChanged;
        _mediaNoteItem.EvidenceItem.UploadMonitor.OriginalFileSizeChanged -= MonitorOriginalFileSizeChanged;
        _mediaNoteItem.EvidenceItem.UploadMonitor.UploadedFileSizeChanged -= MonitorOnUploadedFileSizeChanged;
    }
}
