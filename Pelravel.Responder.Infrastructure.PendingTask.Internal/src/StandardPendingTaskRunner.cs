/*
 * Runs pending tasks in the background. Each added task is watched for state changes, and whenever
 * it becomes ready, the scheduler picks a due time and the scheduled collection queues it. A
 * processing loop starts once per session. It waits until the runner is enabled, takes the next
 * ready task, dispatches another iteration of itself, then executes the task, so work keeps
 * flowing within the throttling limit. The runner is enabled only while every enable condition is
 * met, and a gate semaphore mirrors that state. Obsolete tasks are removed and disposed. Clear and
 * SessionStarted reset the loop flag so a later session starts a fresh loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.EnabledConditions;
using Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.Scheduler;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner
{
    public class StandardPendingTaskRunner : IPendingTaskRunner, ISessionAware
    {
        private readonly IUserSessionService _sessionService;
        private readonly IPendingTaskScheduler _scheduler;
        private readonly IScheduledTaskCollection _scheduledCollection;
        private readonly bool _clearTasksAtSessionEnd;

        private readonly IEnumerable<ITaskRunnerEnableCondition> _enableConditions;
        private readonly ISet<IPendingTask> _taskSet = new HashSet<IPendingTask>();
        /// <summary>
        /// Gate whose count is 1 exactly while the runner is enabled and 0 otherwise. The IsEnabled
        /// setter keeps it in step, and waiters pass through it without keeping the slot.
        /// </summary>
        private readonly SemaphoreSlim _enabledSemaphore = new SemaphoreSlim(0, 1);
        private readonly SemaphoreSlim _throttlingSemaphore;
        private readonly string _name;
        private readonly ILogger<StandardPendingTaskRunner> _logger;
        private bool _sessionStarted;

        private readonly object _lock = new object();
        private bool _enabled;

        public StandardPendingTaskRunner(IUserSessionService sessionService,
            IPendingTaskScheduler scheduler,
            IScheduledTaskCollection scheduledCollection,
            int? maxConcurrency,
            bool clearTasksAtSessionEnd,
            IEnumerable<ITaskRunnerEnableCondition> enableConditions,
            ILoggerFactory loggerFactory,
            string name)
        {
            _sessionService = sessionService;
            _scheduler = scheduler;
            _scheduledCollection = scheduledCollection;
            _enableConditions = enableConditions;
            _name = name;
            _logger = loggerFactory.CreateLogger<StandardPendingTaskRunner>();
            
            if (maxConcurrency != null)
            {
                _throttlingSemaphore = new SemaphoreSlim(maxConcurrency.Value);
            }
            
            _clearTasksAtSessionEnd = clearTasksAtSessionEnd;
            
            // Conditions are subscribed before the first calculation so that later changes reach
            // the runner. With no conditions, All returns true and the runner starts enabled.
            _enableConditions.ForEach(x => x.ConditionChanged += OnConditionChanged);

            CalculateEnabled();
        }

        private void OnConditionChanged(object sender, EventArgs e)
        {
            CalculateEnabled();
        }

        private void CalculateEnabled()
        {
            IsEnabled = _enableConditions.All(x => x.IsConditionMet);
        }

        public bool IsEnabled
        {
            get
            {
                lock (_lock)
                {
                    return _enabled;
                }
            }
            set
            {
                lock (_lock)
                {
                    _logger.LogInformation(
                        "{Name} setting enabled, old={OldEnabled} new={Enabled}",
                        _name, _enabled, value);
                    
                    // Only real transitions touch the semaphore. Setting the same value again
                    // leaves it alone, so a second Release never pushes the count past its maximum
                    // of 1, which would throw SemaphoreFullException.
                    if (!_enabled && value)
                    {
                        _enabledSemaphore.Release();
                    }
                    else if (_enabled && !value)
                    {
                        // Because the count is 1 here, this synchronous Wait normally returns at
                        // once. It can briefly block while a CheckEnabledAsync caller sits between
                        // its wait and its release.
                        _enabledSemaphore.Wait();
                    }
                    
                    _enabled = value;
                }
            }
        }

        private async Task ThrottleAsync(Func<CancellationToken, Task> task, CancellationToken cancellationToken)
        {
            if (_throttlingSemaphore == null)
            {
                await task(cancellationToken);
            }
            else
            {
                await _throttlingSemaphore.RunAsync(task, cancellationToken);
            }
        }

        public void Add(IPendingTask pending)
        {
            lock (_lock)
            {
                _taskSet.Add(pending);
                CheckSessionStarted();
            }

            // Subscribing before reading State means a transition after the read still reaches the
            // handler. A task that is already ready when added is scheduled immediately.
            pending.StateChanged += OnPendingTaskStateChanged;
            var newState = pending.State;
            if (newState.IsReady())
            {
                Schedule(pending, newState);
            }
        }

        private void OnPendingTaskStateChanged(object source, PendingTaskStateChange change)
        {
            if (source is IPendingTask pending)
            {
                var newState = change.NewState;

                if (newState.IsReady())
                {
                    Schedule(pending, newState);
                }

                // IsReady is false for obsolete states, so one change never both schedules and
                // removes the same task.
                if (newState.IsObsolete)
                {
                    RemoveTask(pending);
                }
            }
        }

        private void Schedule(IPendingTask task, IPendingTaskState state)
        {
            var scheduleTime = _scheduler.Schedule(state);
            _scheduledCollection.Schedule(task, scheduleTime, state.Priority);
        }

        private void RemoveTask(IPendingTask pending)
        {
            pending.StateChanged -= OnPendingTaskStateChanged;
            lock (_lock)
            {
                _taskSet.Remove(pending);
                _scheduledCollection.Remove(pending);
                pending.Dispose();
            }
        }

        private void CheckSessionStarted()
        {
            lock (_lock)
            {
                if (!_sessionStarted)
                {
                    _sessionService.FireAndForgetInSession(StartSessionThrottledProcessReadyAsync, false);
                }
            }
        }

        private Task StartSessionThrottledProcessReadyAsync(CancellationToken cancellationToken)
        {
            lock (_lock)
            {
                _sessionStarted = true;    
            }
            return ThrottledProcessReadyAsync(cancellationToken);
        }

        private Task ThrottledProcessReadyAsync(CancellationToken cancellationToken)
        {
            return ThrottleAsync(ProcessReadyAndRedispatchAsync, cancellationToken);
        }

        private async Task ProcessReadyAndRedispatchAsync(CancellationToken cancellationToken)
        {
            // No task is taken from the collection while the runner is disabled.
            await CheckEnabledAsync(cancellationToken);

            var pending =
                await _scheduledCollection.TakeFirstReadyAsync(cancellationToken);

            // Checked again because the runner may have been disabled while waiting for a ready
            // task. The taken task is then held until the runner is re-enabled.
            await CheckEnabledAsync(cancellationToken);

            // The next iteration is dispatched before this task executes, so the loop keeps taking
            // tasks while this one runs. With throttling, every iteration goes through
            // _throttlingSemaphore, whose count is maxConcurrency.
            _sessionService.FireAndForgetInSession(ThrottledProcessReadyAsync, true);

            await ExecuteIfReadyAsync(pending, cancellationToken);
        }

        private async Task CheckEnabledAsync(CancellationToken cancellationToken)
        {
            // Waits until the count is 1, then gives the slot straight back, so other waiters and
            // the IsEnabled setter still see the runner as enabled.
            await _enabledSemaphore.WaitAsync(cancellationToken);
            _enabledSemaphore.Release();
        }

        private async Task ExecuteIfReadyAsync(IPendingTask pending, CancellationToken cancellationToken)
        {
            // Readiness is rechecked through SetExecuting at execution time rather than trusted
            // from when the task was queued. ExecuteAllReadyAsync or a state change may have acted
            // on the task since then.
            if (pending.SetExecuting(state => state.IsReady()))
            {
                await ExecuteTaskAsync(pending, cancellationToken);
            }
        }

        private async Task ExecuteTaskAsync(IPendingTask task, CancellationToken cancellationToken)
        {
            try
            {
                await task.ExecuteAsync(cancellationToken);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Exception caught running task, taskRunner={Name}", _name);
            }
        }

        public Task ExecuteAllReadyAsync(CancellationToken cancellationToken)
        {
            List<IPendingTask> all;
            lock (_lock)
            {
                all = _taskSet.ToList();
            }
            
            // Runs every ready task now, ignoring scheduled times and the enabled gate. Each run
            // is still throttled and rechecked for readiness.
            return Task.WhenAll(all.Select(pending => ThrottledExecuteIfReadyAsync(pending, cancellationToken)));
        }
        
        private Task ThrottledExecuteIfReadyAsync(IPendingTask pending, CancellationToken cancellationToken)
        {
            return ThrottleAsync(token => ExecuteIfReadyAsync(pending, token), cancellationToken);
        }
        
        public void Clear()
        {
            lock (_lock)
            {
                // Handlers are detached and the tasks dropped, but unlike RemoveTask the tasks are
                // not disposed. Resetting _sessionStarted lets the next Add start a new loop.
                _taskSet.ForEach(pending => pending.StateChanged -= OnPendingTaskStateChanged);
                _taskSet.Clear();
                _scheduledCollection.Clear();
                _sessionStarted = false;
            }
        }

        public void Unload()
        {
            if (_clearTasksAtSessionEnd)
            {
                Clear();
                _logger.LogInformation("Cleared pending task runner {name}", _name);
            }
        }

        public void SessionStarted()
        {
            lock (_lock)
            {
                // Forgets the previous session's loop. If tasks survived Unload because clearing
                // is off, a new loop is started for them in this session.
                _sessionStarted = false;
                if (_taskSet.Any())
                {
                    CheckSessionStarted();
                }
            }
        }
    }
}
