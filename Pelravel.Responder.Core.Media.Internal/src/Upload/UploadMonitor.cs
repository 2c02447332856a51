/*
 * Tracks one upload's stage, status, original size and uploaded size behind a single lock, and
 * raises change events. Each write changes its fields inside the lock, then raises events after
 * releasing it, and only when a value actually changed. Stage and status writes go through
 * UpdateStates, which can change both in one locked step. StageChanged fires when the stage
 * changes, and StateChanged fires when either the stage or the status changes.
 */
using System;
using System.Collections.Generic;
using Pelravel.Responder.Core.Media.Upload;
using Pelravel.Responder.Infrastructure.Util.File;

namespace Pelravel.Responder.Core.Media.Internal.Upload;

public class UploadMonitor : IUploadMonitorInternal, IUploadMonitor
{
    /// <summary>
    /// Every getter and setter takes this lock, so a read sees the latest completed write.
    /// </summary>
    private readonly object _lock;

    private EvidenceUploadStage _stage;
    private CurrentStatus _status;
    private FileSize _originalFileSize;
    private FileSize _uploadedFileSize;

    public event EventHandler OriginalFileSizeChanged;
    public event EventHandler UploadedFileSizeChanged;
    public event EventHandler StateChanged;
    public event EventHandler StageChanged;

    public UploadMonitor()
    {
        _lock = new object();
        _stage = EvidenceUploadStage.New;
        _status = CurrentStatus.Inactive;
        _originalFileSize = new FileSize();
        _uploadedFileSize = new FileSize();
    }

    public EvidenceUploadStage Stage
    {
        get
        {
            lock (_lock)
            {
                return _stage;
            }
        }
        // Setting the stage alone leaves the status unchanged. A real change still raises both
        // StageChanged and StateChanged.
        private set => UpdateStates(value);
    }

    public CurrentStatus Status
    {
        get
        {
            lock (_lock)
            {
                return _status;
            }
        }
        private set => UpdateStates(status: value);
    }

    public FileSize OriginalFileSize
    {
        get
        {
            lock (_lock)
            {
                return _originalFileSize;
            }
        }
        // OriginalFileSizeChanged fires only when the new value differs under FileSize's default
        // equality.
        private set => UpdateAndFire(() => SetProperty(ref _originalFileSize, value), OriginalFileSizeChanged);
    }

    public FileSize UploadedFileSize
    {
        get
        {
            lock (_lock)
            {
                return _uploadedFileSize;
            }
        }
        private set => UpdateAndFire(() => SetProperty(ref _uploadedFileSize, value), UploadedFileSizeChanged);
    }

    //<summary>
    //Set an upload to Active. A New upload moves on to the Preparing stage; any other Stage is kept.
    //</summary>
    public void UploadActive()
    {
        bool stageUpdated, statusUpdated;
        lock (_lock)
        {
            // Example: from New and Inactive, both fields change and both events fire. From
            // Uploading and Active, nothing changes and no event fires.
            stageUpdated = SetPropertyIfCondition(ref _stage, EvidenceUploadStage.Preparing, s => s == EvidenceUploadStage.New);
            statusUpdated = SetProperty(ref _status, CurrentStatus.Active);
        }

        RaiseStateEventsIfUpdated(stageUpdated, statusUpdated);
    }

    public void Initialise(FileSize originalFileSize)
    {
        // The size and the status are set in two separate locked steps, so OriginalFileSizeChanged
        // fires before StateChanged.
        OriginalFileSize = originalFileSize;
        SetInactive();
    }

    public void InitialiseStage(EvidenceUploadStage stage)
    {
        Stage = stage;
    }

    public void UpdateUploadedFileSize(FileSize fileSize)
    {
        UploadedFileSize = fileSize;
    }

    public void New()
    {
        UpdateStates(EvidenceUploadStage.New, CurrentStatus.Inactive);
    }

    public void PreparingUpload()
    {
        UpdateStates(EvidenceUploadStage.Preparing, CurrentStatus.Active);
    }

    public void Uploading()
    {
        UpdateStates(EvidenceUploadStage.Uploading, CurrentStatus.Active);
    }

    /// <summary>
    /// Awaiting validation counts as Inactive, unlike Preparing and Uploading, which are Active.
    /// </summary>
    public void Validating()
    {
        UpdateStates(EvidenceUploadStage.AwaitingValidation, CurrentStatus.Inactive);
    }
    
    public void Complete()
    {
        UpdateStates(EvidenceUploadStage.Complete, CurrentStatus.Inactive);
    }

    public void ErrorOccurred()
    {
        // Only the status changes, so the stage at which the error happened can still be read.
        Status = CurrentStatus.Error;
    }
    
    public void SetActive()
    {
        Status = CurrentStatus.Active;
    }

    public void SetInactive()
    {
        Status = CurrentStatus.Inactive;
    }

    private void UpdateStates(EvidenceUploadStage? stage = null, CurrentStatus? status = null)
    {
        bool stageUpdated, statusUpdated;
        lock (_lock)
        {
            // A null argument leaves that field untouched, because the && skips SetProperty.
            stageUpdated = stage != null && SetProperty(ref _stage, stage.Value);
            statusUpdated = status != null && SetProperty(ref _status, status.Value);
        }

        RaiseStateEventsIfUpdated(stageUpdated, statusUpdated);
    }

    private void RaiseStateEventsIfUpdated(bool stageUpdated, bool statusUpdated)
    {
        if (stageUpdated)
        {
            // Handlers run after the lock is released, so they do not run while it is held.
            StageChanged?.Invoke(this, EventArgs.Empty);
        }

        // Both flags are already computed at this point, so StateChanged follows StageChanged
        // whenever either field changed.
        if (stageUpdated | statusUpdated)
        {
            StateChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    private bool SetPropertyIfCondition<T>(ref T storage, T value, Func<T, bool> condition)
    {
        // The condition is tested against the stored value. If it fails, the storage is left as it
        // is and false is returned, so no event fires.
        return condition(storage) && SetProperty(ref storage, value);
    }

    private bool SetProperty<T>(ref T storage, T value)
    {
        // The returned flag tells callers whether to raise events. Writing an equal value reports
        // no change.
        if (EqualityComparer<T>.Default.Equals(storage, value))
        {
            return false;
        }

        storage = value;
        return true;
    }

    private void UpdateAndFire(Func<bool> update, EventHandler eventHandler)
    {
        bool updated;
        lock (_lock)
        {
            // Only the update runs under the lock; the event is raised after the lock is released.
            updated = update();
        }

        if (updated)
        {
            eventHandler?.Invoke(this, EventArgs.Empty);
        }
    }
}
