using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.Media.Syncing;

public class SyncStatusAggregator : SyncStatusSummary, ISyncStatusAggregator, ISyncStatusSummaryListener
{
    private static readonly SyncStatus[] s_syncStatusAggregationOrder = 
    [
        SyncStatus.Syncing,
        SyncStatus.Pending,
        SyncStatus.Error,
        SyncStatus.Synced
    ];

    private readonly Dictionary<ISyncStatusSummary, StatusSummaryInfo> _statusByItems;
    private readonly Dictionary<SyncStatus, int> _statusCounts;
    private bool _preventRaisingChanges = false;
    private int _activeCount = 0;

    public event EventHandler ActiveCountChanged;

    public SyncStatusAggregator() : this(Guid.NewGuid().ToString()) { }

    protected SyncStatusAggregator(string clientId) : this(new object(), clientId) { }

    protected SyncStatusAggregator(object lockObj, string clientId) : base(lockObj, clientId)
    {
        _statusByItems = new Dictionary<ISyncStatusSummary, StatusSummaryInfo>();
        _statusCounts = Enum.GetValues<SyncStatus>().ToDictionary(x => x, _ => 0);
    }

    public int ActiveCount
    {
        get
        {
            lock (Lock)
            {
                return _activeCount;
            }
        }
    }

    public void TrackItemStateChange(ISyncStatusSummary item)
    {
        lock (Lock)
        {
            TrackItemStateChangeUnsafe(item);
        }
        AggregateSyncStatus();
    }

    protected void TrackItemStateChangeUnsafe(ISyncStatusSummary item)
    {
        if (!_statusByItems.ContainsKey(item))
        {
            var info = new StatusSummaryInfo();
            _statusByItems.Add(item, info);
            item.RegisterForStateChange(this);
            var status = item.SyncStatus;
            info.SyncStatus = status;
            _statusCounts[status]++;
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

    protected void UnTrackItemStateChangeUnsafe(ISyncStatusSummary item)
    {
        if (_statusByItems.ContainsKey(item))
        {
            var info = _statusByItems[item];
            info.ReferenceCount--;
            if (info.ReferenceCount <= 0)
            {
                var status = info.SyncStatus;
                _statusByItems.Remove(item);
                _statusCounts[status]--;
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
        _statusByItems.Keys.ToList().ForEach(UnTrackItemStateChangeUnsafe);
    }

    public virtual void OnSyncStatusChanged(ISyncStatusSummary item)
    {
        lock (Lock)
        {
            if (_statusByItems.ContainsKey(item))
            {
                var newStatus = item.SyncStatus;
                var oldStatus = _statusByItems[item].SyncStatus;
                if (!Equals(newStatus, oldStatus))
                {
                    _statusByItems[item].SyncStatus = newStatus;
                    _statusCounts[oldStatus]--;
                    _statusCounts[newStatus]++;
                }
            }
        }
        AggregateSyncStatus();
    }

    protected virtual void AggregateSyncStatus()
    {
        bool stateChanged, statusCountChanged;

        lock (Lock)
        {
            stateChanged = AggregateSyncStatusUnsafe();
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

    protected bool AggregateSyncStatusUnsafe()
    {
        var aggregateSyncStatus = SyncStatusAggregationOrder()
            .Where(x => _statusCounts[x] > 0).FirstOrDefault(SyncStatus.Synced);

        return UpdateSyncStatusUnsafe(aggregateSyncStatus);
    }

    protected bool UpdateActiveCountUnsafe()
    {
        var activeCount = _statusCounts.Where(x => IsActiveStatus(x.Key)).Sum(x => x.Value);
        if (activeCount != _activeCount)
        {
            _activeCount = activeCount;
            return true;
        }

        return false;
    }

    private bool IsActiveStatus(SyncStatus status)
    {
        return status != SyncStatus.Synced;
    }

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

    protected virtual IEnumerable<SyncStatus> SyncStatusAggregationOrder()
    {
        return s_syncStatusAggregationOrder;
    }

    public class StatusSummaryInfo
    {
        public StatusSummaryInfo()
        {
            ReferenceCount = 1;
        }

        public int ReferenceCount { get; set; }

        public SyncStatus SyncStatus { get; set; }
    }

    public override void Dispose()
    {
        base.Dispose();
        ClearTrackedItems();
    }
}
