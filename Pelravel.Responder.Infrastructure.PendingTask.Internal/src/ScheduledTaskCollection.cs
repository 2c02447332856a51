/*
 * Keeps pending tasks waiting to run, each task at most once, in a set already due and a set due
 * later, all guarded by one lock. A one-shot timer fires at the earliest future time, moves every
 * due entry to the ready set and re-arms for the next. Each entry made ready releases a semaphore,
 * and TakeFirstReadyAsync waits on it before removing the best ready entry, so consumers block
 * until work is due.
 */
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner;

public class ScheduledTaskCollection : IScheduledTaskCollection
{
    /// <summary>
    /// Higher SchedulePriority value first, then earlier due time; e.g. priority 2 due 10:05 comes
    /// before priority 1 due 10:00.
    /// </summary>
    private class ReadyComparer : Comparer<ScheduledTask>
    {
        public override int Compare(ScheduledTask? x, ScheduledTask? y)
        {
            // Want highest priority first
            if (x!.Priority != y!.Priority)
                return -(x.Priority.CompareTo(y.Priority));
            if (x.ScheduledTimestamp != y.ScheduledTimestamp)
                return x.ScheduledTimestamp.CompareTo(y.ScheduledTimestamp);
            // The fresh GUID id keeps distinct entries from comparing equal, which SortedSet would
            // treat as duplicates and refuse.
            return String.Compare(x.Id, y.Id, StringComparison.Ordinal);
        }
    }

    private class FutureComparer : Comparer<ScheduledTask>
    {
        public override int Compare(ScheduledTask? x, ScheduledTask? y)
        {
            // Earliest due time first, so the set's first element is when the timer must next
            // fire.
            if (x!.ScheduledTimestamp != y!.ScheduledTimestamp)
                return x.ScheduledTimestamp.CompareTo(y.ScheduledTimestamp);
            // Want highst priority first
            if(x.Priority != y.Priority)
                return -(x.Priority.CompareTo(y.Priority));
            return String.Compare(x.Id, y.Id, StringComparison.Ordinal);
        }
    }

    private readonly ITimeProvider                _timeProvider;
    private readonly ITimer                       _timer;
    private readonly SortedSet<ScheduledTask>     _readyTasks  = new(new ReadyComparer());
    private readonly SortedSet<ScheduledTask>     _futureTasks = new(new FutureComparer());
    /// <summary>
    /// Maps each task to its one current entry, using the task's own equality.
    /// </summary>
    private readonly Dictionary<IPendingTask, ScheduledTask> _allScheduled = new();
    private readonly object                       _lock = new();
    private readonly SemaphoreSlim                _readySemaphore = new(0);
    /// <summary>
    /// MaxValue means no future entry is waiting and no timer is armed.
    /// </summary>
    private          DateTime                     _nextFutureTime = DateTime.MaxValue;

    public ScheduledTaskCollection(ITimeProvider timeProvider)
    {
        _timeProvider = timeProvider;
        _timer = _timeProvider.CreateTimer(OnTimer);
    }

    public void Schedule(IPendingTask pendingTask, DateTime time, SchedulePriority priority)
    {
        var scheduled = new ScheduledTask(Guid.NewGuid().ToString(), time, priority, pendingTask);

        lock(_lock)
        {
            // Scheduling a task already present replaces its old entry.
            Remove(pendingTask);
            _allScheduled.Add(pendingTask, scheduled);
            var now = GetNow();
            // An entry due now or earlier goes straight to ready without touching the timer.
            if (time > GetNow())
                AddFutureUnsafe(now, scheduled);
            else
                AddReadyUnsafe(scheduled);
        }
    }

    private void AddReadyUnsafe(ScheduledTask scheduled)
    {
        _readyTasks.Add(scheduled);
        _readySemaphore.Release();
    }

    private void AddFutureUnsafe(DateTime now, ScheduledTask scheduled)
    {
        _futureTasks.Add(scheduled);
        // If this is the earliest time, we need to adjust our timer
        var time = scheduled.ScheduledTimestamp;
        // Only an earlier time re-arms: timer at 10:05, now 10:00, adding 10:02 makes it fire
        // after 2 minutes; adding 10:07 changes nothing.
        if (time < _nextFutureTime)
        {
            _nextFutureTime = time;
            _timer.Change(_nextFutureTime - now, Timeout.InfiniteTimeSpan);
        }
    }

    private void OnTimer(object? state)
    {
        lock (_lock)
        {
            var now = GetNow();
            // ToList copies the due entries first because the set cannot change while being
            // enumerated.
            foreach (var pendingTask in _futureTasks.Where(s => s.ScheduledTimestamp <= now).ToList())
            {
                _futureTasks.Remove(pendingTask);
                AddReadyUnsafe(pendingTask);
            }

            var newFirst = _futureTasks.FirstOrDefault();
            // With nothing left the timer stays unarmed, and the MaxValue marker lets the next
            // Schedule arm it.
            if (newFirst == null)
                _nextFutureTime = DateTime.MaxValue;
            else
            {
                _nextFutureTime = newFirst.ScheduledTimestamp;
                _timer.Change(_nextFutureTime - now, Timeout.InfiniteTimeSpan);
            }
        }
    }

    public void Remove(IPendingTask pendingTask)
    {
        lock(_lock)
        {
            // Removal does not take back a semaphore release, so a waiter can wake with no ready
            // entry and then waits again.
            if(_allScheduled.Remove(pendingTask, out var scheduled))
            {
                _readyTasks.Remove(scheduled);
                _futureTasks.Remove(scheduled);
            }
        }
    }

    public async Task<IPendingTask> TakeFirstReadyAsync(CancellationToken token)
    {
        // Block until there is at least one ready task (and a corresponding semaphore release)
        await _readySemaphore.WaitAsync(token);
        // Well shoot this is a mess. In the current implementation we should always be able to remove the item, so if
        //  the TryTakeFirstReady fails just call this again. But that seems potentially unsafe.
        token.ThrowIfCancellationRequested();
        if (TryTakeFirstReady(out var res))
            return res!;
        return await TakeFirstReadyAsync(token);
    }

    // This should only be used internally right now (see comments above)
    private bool TryTakeFirstReady(out IPendingTask? pendingTask)
    {
        lock(_lock)
        {
            var first = _readyTasks.FirstOrDefault();
            if (first == null)
            {
                pendingTask = null;
                return false;
            }

            pendingTask = first.PendingTask;
            _readyTasks.Remove(first);
            // Dropping the map entry lets the task be scheduled again.
            _allScheduled.Remove(pendingTask);
            return true;
        }
    }

    private DateTime GetNow()
    {
        return _timeProvider.GetLocalNow().DateTime;
    }

    public void Clear()
    {
        lock(_lock)
        {
            // The timer and semaphore are left as they are; a later firing finds nothing to move.
            _allScheduled.Clear();
            _futureTasks.Clear();
            _readyTasks.Clear();
        }
    }
}
