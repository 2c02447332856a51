/*
 * Base for objects that report upload, download and overall sync statuses to registered listeners.
 * Subclasses supply the two direction statuses; CalculateAndUpdateSyncStatusUnsafe stores them and
 * derives the overall status as whichever of the two ranks higher in a fixed order. Status fields
 * are guarded by Lock, which a subclass may share. The listener list has its own lock, and
 * listeners are notified from a copied list. Equality and hashing depend only on ClientId.
 */
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.Media.Syncing;

public abstract class SyncStatusSummary : ISyncStatusSummary, IDisposable
{
    /// <summary>
    /// An earlier entry wins: Error mixed with Pending aggregates to Pending, and Syncing beats
    /// every other status.
    /// </summary>
    private static readonly SyncStatus[] s_syncStatusAggregationOrder =
    [
        SyncStatus.Syncing,
        SyncStatus.Pending,
        SyncStatus.Error,
        SyncStatus.Synced
    ];

    private SyncStatus _uploadSyncStatus;
    private SyncStatus _downloadSyncStatus;
    private SyncStatus _syncStatus;
    private readonly List<ISyncStatusSummaryListener> _listeners;
    private readonly object _listenerLock;

    protected SyncStatusSummary() : this(Guid.NewGuid().ToString()) { }

    protected SyncStatusSummary(string clientId) : this(new object(), clientId) { }

    protected SyncStatusSummary(object lockObj, string clientId)
    {
        Lock = lockObj;
        ClientId = clientId;
        // Everything starts as Synced, so the first recalculation reports a change only when a
        // subclass computes another status.
        _uploadSyncStatus = SyncStatus.Synced;
        _downloadSyncStatus = SyncStatus.Synced;
        _syncStatus = SyncStatus.Synced;
        _listeners = new List<ISyncStatusSummaryListener>();
        _listenerLock = new object();
    }

    /// <summary>
    /// Callers must hold this lock when calling any method whose name ends in Unsafe.
    /// </summary>
    protected object Lock { get; }

    public IReadOnlyCollection<ISyncStatusSummaryListener> Listeners
    {
        get
        {
            lock (_listenerLock)
            {
                // Returns a copy, so iteration is unaffected by listeners registering or
                // unregistering meanwhile.
                return _listeners.ToList();
            }
        }
    }

    public string ClientId { get; }

    public SyncStatus UploadSyncStatus
    {
        get
        {
            lock (Lock)
            {
                return _uploadSyncStatus;
            }
        }
    }

    public SyncStatus DownloadSyncStatus
    {
        get
        {
            lock (Lock)
            {
                return _downloadSyncStatus;
            }
        }
    }

    public SyncStatus SyncStatus
    {
        get
        {
            lock (Lock)
            {
                return _syncStatus;
            }
        }
    }

    protected abstract SyncStatus CalculateUploadSyncStatusUnsafe();

    protected abstract SyncStatus CalculateDownloadSyncStatusUnsafe();

    protected void CalculateAndUpdateSyncStatus()
    {
        bool changed;
        lock (Lock)
        {
            changed = CalculateAndUpdateSyncStatusUnsafe();
        }

        if (changed)
        {
            InformListenersStateChange();
        }
    }

    /// <summary>
    /// Recalculates the upload and download statuses under the caller's lock; the overall status
    /// is the first of the two in the aggregation order. Returns whether any of the three changed.
    /// </summary>
    protected bool CalculateAndUpdateSyncStatusUnsafe()
    {
        var uploadSyncStatus = CalculateUploadSyncStatusUnsafe();
        var downloadSyncStatus = CalculateDownloadSyncStatusUnsafe();
        var changed = !Equals(_uploadSyncStatus, uploadSyncStatus) || !Equals(_downloadSyncStatus, downloadSyncStatus);
        _uploadSyncStatus = uploadSyncStatus;
        _downloadSyncStatus = downloadSyncStatus;

        // UpdateSyncStatusUnsafe is the left operand of the ||, so the overall status is always
        // stored; for example, upload Error with download Pending gives Pending.
        return UpdateSyncStatusUnsafe(AggregateSyncStatus([uploadSyncStatus, downloadSyncStatus])) || changed;
    }

    protected bool UpdateSyncStatusUnsafe(SyncStatus syncStatus)
    {
        if (!Equals(_syncStatus, syncStatus))
        {
            _syncStatus = syncStatus;
            return true;
        }
        return false;
    }

    /// <summary>
    /// The first status of the aggregation order that any of the given statuses has; Synced when
    /// there are none.
    /// </summary>
    protected SyncStatus AggregateSyncStatus(IEnumerable<SyncStatus> statuses)
    {
        // Walks the order rather than the input, so duplicates and input order don't matter; a
        // lazy statuses sequence is enumerated once per order entry.
        return SyncStatusAggregationOrder().Where(statuses.Contains).FirstOrDefault(SyncStatus.Synced);
    }

    /// <summary>
    /// A status left out of the returned order can never be chosen by AggregateSyncStatus.
    /// </summary>
    protected virtual IEnumerable<SyncStatus> SyncStatusAggregationOrder()
    {
        return s_syncStatusAggregationOrder;
    }

    public void RegisterForStateChange(ISyncStatusSummaryListener listener)
    {
        lock (_listenerLock)
        {
            // Contains uses Equals, so two SyncStatusSummary listeners with the same ClientId
            // count as one.
            if (!_listeners.Contains(listener))
            {
                _listeners.Add(listener);
            }
        }
    }

    public void UnRegisterForStateChange(ISyncStatusSummaryListener listener)
    {
        lock (_listenerLock)
        {
            if (_listeners.Contains(listener))
            {
                _listeners.Remove(listener);
            }
        }
    }

    protected virtual void InformListenersStateChange()
    {
        // Iterates the copy from Listeners, so a listener may unregister during its callback.
        Listeners.ForEach(x => x.OnSyncStatusChanged(this));
    }

    private void ClearListeners()
    {
        lock (_listenerLock)
        {
            _listeners.Clear();
        }
    }

    /// <summary>
    /// Status is ignored, and this equality is what keys the aggregator's dictionary and listener
    /// lookups.
    /// </summary>
    public override bool Equals(object obj)
    {
        return obj is SyncStatusSummary summary &&
               Equals(ClientId, summary.ClientId);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(ClientId);
    }

    public virtual void Dispose()
    {
        ClearListeners();
    }
}
