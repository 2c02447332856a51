/*
 * Combines the sync statuses of many tracked ISyncStatusSummary items into one summary and counts
 * active items per direction. Tracking an item registers this object as its listener and caches
 * the item's statuses in a StatusSummaryInfo; each change notification refreshes that cache and
 * then recomputes. Each public mutation changes state under the shared Lock, then calls
 * AggregateSyncStatus outside it, which recalculates statuses and counts and raises notifications
 * only when something changed. Items are reference counted, so an item tracked twice needs two
 * untrack calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.Media.Syncing;

public class SyncStatusAggregator : SyncStatusSummary, ISyncStatusAggregator, ISyncStatusSummaryListener
{
    /// <summary>
    /// Keyed by each item's Equals and GetHashCode; for SyncStatusSummary items that means
    /// ClientId, so two items with the same ClientId share one entry.
    /// </summary>
    private readonly Dictionary<ISyncStatusSummary, StatusSummaryInfo> _statusByItems;
    /// <summary>
    /// While true, both kinds of notification are dropped rather than deferred.
    /// </summary>
    private bool _preventRaisingChanges = false;
    private int _uploadActiveCount = 0;
    private int _downloadActiveCount = 0;
    private int _totalActiveCount = 0;

    public event EventHandler ActiveCountChanged;

    public SyncStatusAggregator() : this(Guid.NewGuid().ToString()) { }

    protected SyncStatusAggregator(string clientId) : this(new object(), clientId) { }

    /// <summary>
    /// The lock object goes to the base, so the status fields and this dictionary are guarded by
    /// the same Lock.
    /// </summary>
    protected SyncStatusAggregator(object lockObj, string clientId) : base(lockObj, clientId)
    {
        _statusByItems = new Dictionary<ISyncStatusSummary, StatusSummaryInfo>();
    }

    public int UploadActiveCount
    {
        get
        {
            lock (Lock)
            {
                return _uploadActiveCount;
            }
        }
    }

    public int DownloadActiveCount
    {
        get
        {
            lock (Lock)
            {
                return _downloadActiveCount;
            }
        }
    }

    public int TotalActiveCount
    {
        get
        {
            lock (Lock)
            {
                return _totalActiveCount;
            }
        }
    }

    public void TrackItemStateChange(ISyncStatusSummary item)
    {
        lock (Lock)
        {
            TrackItemStateChangeUnsafe(item);
        }
        // Runs after the lock is released, so listener callbacks happen without Lock held.
        AggregateSyncStatus();
    }

    /// <summary>
    /// Caller must hold Lock. A new item starts at ReferenceCount 1 with a snapshot of its
    /// statuses; a repeat only increments the count, so tracking one item three times leaves 3.
    /// </summary>
    protected void TrackItemStateChangeUnsafe(ISyncStatusSummary item)
    {
        if (!_statusByItems.ContainsKey(item))
        {
            var info = new StatusSummaryInfo();
            _statusByItems.Add(item, info);
            item.RegisterForStateChange(this);
            info.Update(item);
        }
        else
        {
            _statusByItems[item].ReferenceCount++;
        }
    }

    public void UnTrackItemStateChange(ISyncStatusSummary item)
    {
        lock (Lock)
        {
            UnTrackItemStateChangeUnsafe(item);
        }
        AggregateSyncStatus();
    }

    /// <summary>
    /// Caller must hold Lock. Unknown items are ignored; the entry and registration go only when
    /// the count reaches zero, so a count of 2 drops to 1 and the item stays tracked.
    /// </summary>
    protected void UnTrackItemStateChangeUnsafe(ISyncStatusSummary item)
    {
        if (_statusByItems.ContainsKey(item))
        {
            var info = _statusByItems[item];
            info.ReferenceCount--;
            if (info.ReferenceCount <= 0)
            {
                _statusByItems.Remove(item);
                item.UnRegisterForStateChange(this);
            }
        }
    }

    public void ClearTrackedItems()
    {
        lock (Lock)
        {
            ClearTrackedItemsUnsafe();
        }
        AggregateSyncStatus();
    }

    protected void ClearTrackedItemsUnsafe()
    {
        // The keys are copied because the loop removes entries from the dictionary.
        foreach (var item in _statusByItems.Keys.ToList())
        {
            // Forcing the count to 1 makes the next call remove and unregister the item, however
            // often it was tracked.
            _statusByItems[item].ReferenceCount = 1;
            UnTrackItemStateChangeUnsafe(item);
        }
    }

    /// <summary>
    /// A notification from an untracked item leaves the cache alone but still triggers a recompute.
    /// </summary>
    public virtual void OnSyncStatusChanged(ISyncStatusSummary item)
    {
        lock (Lock)
        {
            if (_statusByItems.ContainsKey(item))
            {
                _statusByItems[item].Update(item);
            }
        }
        AggregateSyncStatus();
    }

    /// <summary>
    /// Statuses and counts are computed under one lock, so they come from the same snapshot; status
    /// listeners are told first, then ActiveCountChanged fires.
    /// </summary>
    protected virtual void AggregateSyncStatus()
    {
        bool stateChanged, statusCountChanged;

        lock (Lock)
        {
            stateChanged = CalculateAndUpdateSyncStatusUnsafe();
            statusCountChanged = UpdateActiveCountUnsafe();
        }

        if (stateChanged)
        {
            InformListenersStateChange();
        }

        if (statusCountChanged)
        {
            RaiseActiveCountChange();
        }
    }

    protected override SyncStatus CalculateUploadSyncStatusUnsafe()
    {
        return AggregateSyncStatus(_statusByItems.Values.Select(x => x.UploadSyncStatus));
    }

    protected override SyncStatus CalculateDownloadSyncStatusUnsafe()
    {
        return AggregateSyncStatus(_statusByItems.Values.Select(x => x.DownloadSyncStatus));
    }

    protected bool UpdateActiveCountUnsafe()
    {
        // An item is active in a direction when that status is anything but Synced; the total uses
        // each item's overall SyncStatus.
        var uploadActiveCount = _statusByItems.Values.Count(x => IsActiveStatus(x.UploadSyncStatus));
        var downloadActiveCount = _statusByItems.Values.Count(x => IsActiveStatus(x.DownloadSyncStatus));
        var totalActiveCount = _statusByItems.Values.Count(x => IsActiveStatus(x.SyncStatus));
        if (uploadActiveCount != _uploadActiveCount || downloadActiveCount != _downloadActiveCount || totalActiveCount != _totalActiveCount)
        {
            _uploadActiveCount = uploadActiveCount;
            _downloadActiveCount = downloadActiveCount;
            _totalActiveCount = totalActiveCount;
            return true;
        }

        return false;
    }

    private bool IsActiveStatus(SyncStatus status)
    {
        return status != SyncStatus.Synced;
    }

    /// <summary>
    /// Lock is reentrant, so calls from the action that reach AggregateSyncStatus on this thread
    /// still update state but raise nothing.
    /// </summary>
    protected void RunActionWithoutChanges(Action action)
    {
        lock (Lock)
        {
            _preventRaisingChanges = true;
            action();
            _preventRaisingChanges = false;
        }
    }

    protected override void InformListenersStateChange()
    {
        if (!_preventRaisingChanges)
        {
            base.InformListenersStateChange();
        }
    }

    protected virtual void RaiseActiveCountChange()
    {
        if (!_preventRaisingChanges)
        {
            ActiveCountChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Cached copy of one tracked item's three statuses, plus how many times that item was tracked.
    /// </summary>
    public class StatusSummaryInfo
    {
        public StatusSummaryInfo()
        {
            ReferenceCount = 1;
        }

        public int ReferenceCount { get; set; }

        public SyncStatus UploadSyncStatus { get; set; }

        public SyncStatus DownloadSyncStatus { get; set; }

        public SyncStatus SyncStatus { get; set; }

        public void Update(ISyncStatusSummary item)
        {
            UploadSyncStatus = item.UploadSyncStatus;
            DownloadSyncStatus = item.DownloadSyncStatus;
            SyncStatus = item.SyncStatus;
        }
    }

    /// <summary>
    /// Base Dispose clears status listeners first, so the final recompute reaches none of them,
    /// while each tracked item is still unregistered.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        ClearTrackedItems();
    }
}
