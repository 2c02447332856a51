/*
 * Tracks an evidence item's sync status, upload stage and file sizes, and turns them into short
 * and expanded status text. The constructor subscribes to the item's sync summary and to three
 * upload monitor events, then reads every current value directly. Each event handler only queues
 * an update on the UI dispatcher, so the properties change on the UI thread. Each update reads
 * fresh values from the item and rebuilds the text from all four stored values. Destroy must be
 * called to remove the four subscriptions.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Core.Media.Upload;
using Pelravel.Responder.App.ViewModels.Records.Sync;
using Pelravel.Responder.Infrastructure.Util.File;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public class EvidenceItemSyncViewModel : BaseViewModel, ISyncStatusSummaryListener, IDestructible
{
    private readonly IEvidenceItem _evidenceItem;
    private readonly IUiContext _uiContext;
    
    private SyncStatus _syncStatus;
    private EvidenceUploadStage _uploadStage;
    private FileSize _originalFileSize;
    private FileSize _uploadedFileSize;

    private string _syncStatusText;
    private string _expandedSyncStatusText;

    /// <summary>
    /// The event is raised only when SyncStatus actually changes value.
    /// </summary>
    public event EventHandler SyncStatusChanged;
    
    public EvidenceItemSyncViewModel(IEvidenceItem evidenceItem, IUiContext uiContext)
    {
        _evidenceItem = evidenceItem;
        _uiContext = uiContext;
        _evidenceItem.SyncSummary.RegisterForStateChange(this);
        _evidenceItem.UploadMonitor.StateChanged += UploadMonitorOnStateChanged;
        _evidenceItem.UploadMonitor.OriginalFileSizeChanged += MonitorOriginalFileSizeChanged;
        _evidenceItem.UploadMonitor.UploadedFileSizeChanged += MonitorOnUploadedFileSizeChanged;

        // Initial values are read here, so the properties are filled before the first event
        // arrives.
        Initialise();
    }

    private void Initialise()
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
            // SetProperty reports whether the value changed, so the IsSynced notification and
            // SyncStatusChanged fire only on a real change.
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
    /// A null size counts as absent, and so does a size of zero bytes.
    /// </summary>
    public bool HasOriginalFileSize => OriginalFileSize is not null && OriginalFileSize.Bytes > 0;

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
        // Status and stage are read together, then the text is rebuilt, so the text always
        // reflects the same pair.
        SyncStatus = _evidenceItem.SyncSummary.SyncStatus;
        UploadStage = _evidenceItem.UploadMonitor.Stage;
        
        UpdateSyncText();
    }

    private void UpdateSyncText()
    {
        var syncStatus = SyncStatus;
        var uploadStage = UploadStage;
        
        // Upload-stage text is used only while syncing with an active upload. For example, Syncing
        // with stage New or Complete falls to the else branch and shows the plain sync status
        // text.
        if (syncStatus == SyncStatus.Syncing && uploadStage is not EvidenceUploadStage.New and not EvidenceUploadStage.Complete)
        {
            SyncStatusText = uploadStage.ToUploadSyncStatusText();
            // The expanded text takes the sizes stored by the last size updates, which is why both
            // size updates also rebuild the text.
            ExpandedSyncStatusText = uploadStage.ToUploadSyncStatusTextExtended(UploadedFileSize, OriginalFileSize);
        }
        else
        {
            SyncStatusText = syncStatus.ToUploadSyncStatusText();
            // Outside an active upload, the expanded text is the same as the short text.
            ExpandedSyncStatusText = SyncStatusText;
        }
    }
    
    private void UpdateOriginalFileSize()
    {
        OriginalFileSize = _evidenceItem.UploadMonitor.OriginalFileSize;
        UpdateSyncText();
    }

    private void UpdateFileSize()
    {
        UploadedFileSize = _evidenceItem.UploadMonitor.UploadedFileSize;
        UpdateSyncText();
    }

    public void Destroy()
    {
        _evidenceItem.SyncSummary.UnRegisterForStateChange(this);
        _evidenceItem.UploadMonitor.StateChanged -= UploadMonitorOnStateChanged;
        _evidenceItem.UploadMonitor.OriginalFileSizeChanged -= MonitorOriginalFileSizeChanged;
        _evidenceItem.UploadMonitor.UploadedFileSizeChanged -= MonitorOnUploadedFileSizeChanged;
    }
}
