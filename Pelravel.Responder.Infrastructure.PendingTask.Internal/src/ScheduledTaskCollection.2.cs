/*
 * Holds a runner's scheduled pending tasks in two sorted sets, one for tasks already due and one
 * for later tasks, plus a map from each pending task to its current entry. Schedule puts a task in
 * whichever set fits its time. A one-shot timer is armed for the earliest future time; when it
 * fires, it moves due tasks into the ready set and rearms for the next one. Each addition to the
 * ready set releases a semaphore that TakeFirstReadyAsync waits on before taking the top ready
 * task. Changes to the sets and the map happen under one lock.
 */
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static System.Threading.Thread;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner
{
    public class ScheduledTaskCollection : IScheduledTaskCollection
    {
        /// <summary>
        /// SortedSet treats a comparer result of zero as a duplicate, so both comparers end on the
        /// Id to keep distinct entries that share a time and priority.
        /// </summary>
        private readonly SortedSet<ScheduledTask> _readyTasks = new(new ReadyComparer());
        private readonly SortedSet<ScheduledTask> _futureTasks = new(new FutureComparer());
        private readonly Dictionary<IPendingTask, ScheduledTask> _allScheduled = new ();
        private readonly object _lock = new();
        /// <summary>
        /// Counts releases into the ready set; removals never decrement it, so the count can exceed
        /// the number of ready tasks.
        /// </summary>
        private readonly SemaphoreSlim _readySemaphore = new(0);

        private readonly Timer _timer; 
        /// <summary>
        /// The time the timer is armed for, with MaxValue meaning nothing is pending; it only moves
        /// earlier in AddFutureUnsafe and is recomputed in OnTimer.
        /// </summary>
        private DateTime _nextFutureTime = DateTime.MaxValue;

        public ScheduledTaskCollection()
        {
            // Created without a due time, so the timer stays idle until AddFutureUnsafe arms it.
            _timer = new Timer(OnTimer);
        }

        public void Schedule(IPendingTask pendingTask, DateTime time, int priority)
        {
            // A fresh GUID for each call gives every entry a distinct Id for the comparers' last
            // tie-break.
            var scheduled = new ScheduledTask(Guid.NewGuid().ToString(), time, priority, pendingTask);
            lock (_lock)
            {
                // Scheduling replaces any existing entry for the same pending task, so a task sits
                // in at most one set and the dictionary Add never meets a duplicate key; lock is
                // re-entrant, so Remove can take it again.
                Remove(pendingTask);
                _allScheduled.Add(pendingTask, scheduled);
                var now = DateTime.Now;
                // A time equal to or before now counts as ready at once.
                if (time > DateTime.Now)
                {
                    AddFutureUnsafe(now, scheduled);
                }
                else
                {
                    AddReadyUnsafe(scheduled);
                }
            }
        }

        private void AddReadyUnsafe(ScheduledTask scheduled)
        {
            // Callers already hold _lock; each ready addition releases one permit so one waiter
            // can go on.
            _readyTasks.Add(scheduled);
            _readySemaphore.Release();
        }

        private void AddFutureUnsafe(DateTime now, ScheduledTask scheduled)
        {
            _futureTasks.Add(scheduled);
            var futureTime = scheduled.ScheduledTimestamp;
            // The timer is rearmed only for an earlier task. If it is set for 10:05, a task due
            // 10:02 rearms it for 10:02, while a task due 10:08 waits for OnTimer.
            if (futureTime < _nextFutureTime)
            {
                _nextFutureTime = futureTime;
                // An infinite period makes the timer fire once per Change.
                _timer.Change((_nextFutureTime - now), Timeout.InfiniteTimeSpan);
            }
        }

        private void OnTimer(object state)
        {
            lock (_lock)
            {
                var now = DateTime.Now;
                // ToList copies the due tasks first, because the set cannot be changed while it is
                // being enumerated.
                foreach (var s in _futureTasks.Where(s => s.ScheduledTimestamp <= now).ToList())
                {
                    _futureTasks.Remove(s);
                    AddReadyUnsafe(s);           
                }
                // Every task left is later than now, so the delay given to Change is positive.
                var firstFuture = _futureTasks.FirstOrDefault();
                if (firstFuture == null)
                {
                    _nextFutureTime = DateTime.MaxValue;
                }
                else
                {
                    _nextFutureTime = firstFuture.ScheduledTimestamp;
                    _timer.Change((_nextFutureTime - now), Timeout.InfiniteTimeSpan);
                }
            }
        }

        public void Remove(IPendingTask pendingTask)
        {
            lock (_lock)
            {
                // Removing an unknown task does nothing, and no permit is taken back;
                // TakeFirstReadyAsync allows for that.
                if (_allScheduled.Remove(pendingTask, out var scheduled))
                {
                    _readyTasks.Remove(scheduled);
                    _futureTasks.Remove(scheduled);
                }
            }
        }

       
        public async Task<IPendingTask> TakeFirstReadyAsync(CancellationToken token)
        {
            // A permit may belong to a task removed or cleared since its release, so an empty
            // ready set just leads to another wait.
            await _readySemaphore.WaitAsync(token);
            token.ThrowIfCancellationRequested();
            if (TryTakeFirstReady(out var task))
            {
                return task;
            }
            else
            {
                return await TakeFirstReadyAsync(token);
            }
        }

        private bool TryTakeFirstReady(out IPendingTask pendingTask)
        {
            lock (_lock)
            {
                // The first entry in ReadyComparer order is the highest priority, then the
                // earliest time.
                var next = _readyTasks.FirstOrDefault();
                if (next == null)
                {
                    pendingTask = null;
                    return false;
                }
                else
                {
                    pendingTask = next.PendingTask;
                    _readyTasks.Remove(next);
                    _allScheduled.Remove(pendingTask);
                    return true;
                }
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                _allScheduled.Clear();
                _futureTasks.Clear();
                _readyTasks.Clear();
            }
        }

        private class ReadyComparer : Comparer<ScheduledTask>
        {
            public override int Compare(ScheduledTask x, ScheduledTask y)
            {
                if (x.Priority != y.Priority)
                {
                    // Negated so higher priority sorts first: priority 5 comes before priority 2,
                    // and at equal priority 10:00 comes before 10:01.
                    return -x.Priority.CompareTo(y.Priority);
                }
                if (x.ScheduledTimestamp != y.ScheduledTimestamp)
                {
                    return x.ScheduledTimestamp.CompareTo(y.ScheduledTimestamp);
                }
                return string.Compare(x.Id, y.Id, StringComparison.Ordinal);
            }
        }

        private class FutureComparer : Comparer<ScheduledTask>
        {
            public override int Compare(ScheduledTask x, ScheduledTask y)
            {
                // Time comes first here, so the first future entry is the one the timer must wake
                // for.
                if (x.ScheduledTimestamp != y.ScheduledTimestamp)
                {
                    return x.ScheduledTimestamp.CompareTo(y.ScheduledTimestamp);
                }
                if (x.Priority != y.Priority)
                {
                    return -x.Priority.CompareTo(y.Priority);
                }
                return string.Compare(x.Id, y.Id, StringComparison.Ordinal);
            }
        }
    }
}
