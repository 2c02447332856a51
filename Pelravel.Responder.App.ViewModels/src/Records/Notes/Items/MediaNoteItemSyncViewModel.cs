/*
 * Derives upload and sync status for one media note item from two sources. The first is the item's
 * sync status summary, which calls OnSyncStatusChanged on this registered listener; the second is
 * the evidence item's upload monitor, whose state and file size events are subscribed. Every
 * notification queues an update through the dispatch service. Each update ends by recomputing the
 * short and expanded status text, since the expanded text depends on both sizes and the upload
 * stage. Destroy unregisters the listener and the three monitor handlers.
 */
using System;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.App.ViewModels.Records.Sync;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Core.Media.Upload;
using Pelravel.Responder.Infrastructure.Util.File;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public class MediaNoteItemSyncViewModel : BaseViewModel, ISyncStatusSummaryListener, IDestructible
{
    readonly IMediaNoteItem _mediaNoteItem;
    readonly IUiContext _uiContext;

    SyncStatus _syncStatus;
    EvidenceUploadStage _uploadStage;
    FileSize _originalFileSize;
    FileSize _uploadedFileSize;
    string? _syncStatusText;
    string? _expandedSyncStatusText;

    public event EventHandler SyncStatusChanged;

    public MediaNoteItemSyncViewModel(IMediaNoteItem mediaNoteItem, IUiContext uiContext)
    {
        _mediaNoteItem = mediaNoteItem;
        _uiContext = uiContext;

        //Subscribe to state changes for this entry
        _mediaNoteItem.SyncStatusSummary.RegisterForStateChange(this);
        _mediaNoteItem.EvidenceItem.UploadMonitor.StateChanged += UploadMonitorOnStateChanged;
        _mediaNoteItem.EvidenceItem.UploadMonitor.OriginalFileSizeChanged += MonitorOriginalFileSizeChanged;
        _mediaNoteItem.EvidenceItem.UploadMonitor.UploadedFileSizeChanged += MonitorOnUploadedFileSizeChanged;

        Initialise();
    }

    /// <summary>
    /// Status is read before the sizes. Each size update also recomputes the text, so afterwards
    /// the text reflects status, stage and both sizes.
    /// </summary>
    void Initialise()
    {
        UpdateSyncStatus();
        UpdateOriginalFileSize();
        UpdateFileSize();
    }

    public SyncStatus SyncStatus
    {
        get => _syncStatus; 
        private set
        {
            // IsSynced and SyncStatusChanged follow only real changes, so repeated updates with
            // the same status raise nothing.
            if (SetProperty(ref _syncStatus, value))
            {
                RaisePropertyChanged(nameof(IsSynced));
                SyncStatusChanged?.Invoke(this,EventArgs.Empty);
            }
        }
    }

    public EvidenceUploadStage UploadStage
    {
        get => _uploadStage; 
        private set => SetProperty(ref _uploadStage, value);
    }

    public string? SyncStatusText
    {
        get => _syncStatusText;
        private set => SetProperty(ref _syncStatusText, value);
    }

    public string? ExpandedSyncStatusText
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
        private set => SetProperty(ref _uploadedFileSize,  value);
    }

    /// <summary>
    /// False for a null size and for a size of zero bytes.
    /// </summary>
    public bool HasOriginalFileSize => OriginalFileSize is not null && OriginalFileSize.Bytes > 0;

    /// <summary>
    /// Called by the sync status summary for this registered listener; the update is queued rather
    /// than run inline.
    /// </summary>
    public void OnSyncStatusChanged(ISyncStatusSummary item)
    {
        _uiContext.DispatchService.InvokeAsync(UpdateSyncStatus);
    }

    void UploadMonitorOnStateChanged(object sender, EventArgs e)
    {
        _uiContext.DispatchService.InvokeAsync(UpdateSyncStatus);
    }

    void MonitorOriginalFileSizeChanged(object sender, EventArgs e)
    {
        _uiContext.DispatchService.InvokeAsync(UpdateOriginalFileSize);
    }

    void MonitorOnUploadedFileSizeChanged(object sender, EventArgs e)
    {
        _uiContext.DispatchService.InvokeAsync(UpdateFileSize);
    }

    void UpdateSyncStatus()
    {
        SyncStatus = _mediaNoteItem.SyncStatusSummary.SyncStatus;
        UploadStage = _mediaNoteItem.EvidenceItem.UploadMonitor.Stage;
        UpdateSyncText();
    }

    /// <summary>
    /// Upload text is used only while syncing is in progress and the upload stage is neither None
    /// nor Uploaded; in that case the expanded text also includes the uploaded and original sizes.
    /// In every other case, such as a Syncing status at stage Uploaded, the status text is used
    /// and the expanded text is the same string.
    /// </summary>
    void UpdateSyncText()
    {
        var itemSyncStatus = SyncStatus;
        var itemUploadStage = UploadStage;

        // Show text for upload progress if upload in progress
        if (itemSyncStatus == SyncStatus.Syncing && itemUploadStage != EvidenceUploadStage.New && itemUploadStage != EvidenceUploadStage.Complete)
        {
            SyncStatusText = itemUploadStage.ToUploadSyncStatusText();
            ExpandedSyncStatusText = itemUploadStage.ToUploadSyncStatusTextExtended(UploadedFileSize, OriginalFileSize);
        }
        else // Show text for current sync status
        {
            SyncStatusText = itemSyncStatus.ToUploadSyncStatusText();
            ExpandedSyncStatusText = SyncStatusText;
        }
    }

    void UpdateOriginalFileSize()
    {
        OriginalFileSize = _mediaNoteItem.EvidenceItem.UploadMonitor.OriginalFileSize;
        UpdateSyncText();
    }

    void UpdateFileSize()
    {
        UploadedFileSize = _mediaNoteItem.EvidenceItem.UploadMonitor.UploadedFileSize;
        UpdateSyncText();
    }

    /// <summary>
    /// Detaches exactly the four subscriptions made in the constructor.
    /// </summary>
    public void Destroy()
    {
        _mediaNoteItem.SyncStatusSummary.UnRegisterForStateChange(this);
        _mediaNoteItem.EvidenceItem.UploadMonitor.StateChanged -= UploadMonitorOnStateChanged;
        _mediaNoteItem.EvidenceItem.UploadMonitor.OriginalFileSizeChanged -= MonitorOriginalFileSizeChanged;
        _mediaNoteItem.EvidenceItem.UploadMonitor.UploadedFileSizeChanged -= MonitorOnUploadedFileSizeChanged;
    }
}
