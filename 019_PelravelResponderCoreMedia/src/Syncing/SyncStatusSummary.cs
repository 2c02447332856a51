using Pelravel.Responder.Infrastructure.Util.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.Media.Syncing;

public abstract class SyncStatusSummary : ISyncStatusSummary, IDisposable
{
    private SyncStatus _syncStatus;
    private readonly List<ISyncStatusSummaryListener> _listeners;
    private readonly object _listenerLock;

    protected SyncStatusSummary() : this(Guid.NewGuid().ToString()) { }

    protected SyncStatusSummary(string clientId) : this(new object(), clientId) { }

    protected SyncStatusSummary(object lockObj, string clientId)
    {
        Lock = lockObj;
        ClientId = clientId;
        _syncStatus = SyncStatus.Synced;
        _listeners = new List<ISyncStatusSummaryListener>();
        _listenerLock = new object();
    }

    protected object Lock { get; }

    public IReadOnlyCollection<ISyncStatusSummaryListener> Listeners
    {
        get
        {
            lock (_listenerLock)
            {
                return _listeners.ToList();
            }
        }
    }

    public string ClientId { get; }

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

    protected void CalculateAndUpdateSyncStatus(Func<SyncStatus> calculator)
    {
        bool changed;
        lock (Lock)
        {
            var newSyncStatus = calculator();
            changed = UpdateSyncStatusUnsafe(newSyncStatus);
        }

        if (changed)
        {
            InformListenersStateChange();
        }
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

    public void RegisterForStateChange(ISyncStatusSummaryListener listener)
    {
        lock (_listenerLock)
        {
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
        Listeners.ForEach(x => x.OnSyncStatusChanged(this));
    }

    private void ClearListeners()
    {
        lock (_listenerLock)
        {
            _listeners.Clear();
        }
    }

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
