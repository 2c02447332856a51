/*
 * Keeps the tasks added to a runner, places each ready task into the scheduled collection at the
 * time the scheduler gives, and drains that collection through a self-repeating loop run in the
 * user session. The first Add after construction or Clear starts the loop. Each iteration waits
 * until the runner is enabled, takes the next ready task, dispatches the next iteration and then
 * executes the task. Task state changes reschedule tasks that become ready and drop obsolete ones.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.EnabledConditions;
using Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.Scheduler;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner;

public class StandardPendingTaskRunner : IPendingTaskRunner, ISessionAware
{
    private readonly IUserSessionService _sessionService;
    private readonly IPendingTaskScheduler _scheduler;
    private readonly IScheduledTaskCollection _scheduledCollection;
    private readonly bool _clearTasksAtSessionEnd;
    private readonly IEnumerable<ITaskRunnerEnableCondition> _enableConditions;
    private readonly SemaphoreSlim _throttlingSemaphore;
    private readonly string _name;
    private readonly ILogger<StandardPendingTaskRunner> _logger;

    private readonly ISet<IPendingTask> _taskSet = new HashSet<IPendingTask>();
    /// <summary>
    /// This is the loop's gate: it holds one permit while enabled and none while disabled, and
    /// starts at zero to match the initial false.
    /// </summary>
    private readonly SemaphoreSlim _enabledSemaphore = new(0, 1);
    private readonly object _lock = new();
    private bool _sessionStarted;
    private bool _enabled;

    public StandardPendingTaskRunner(
        IUserSessionService sessionService,
        IPendingTaskScheduler scheduler,
        IScheduledTaskCollection scheduledCollection,
        int? maxConcurrency,
        bool clearTasksAtSessionEnd,
        IEnumerable<ITaskRunnerEnableCondition> enableConditions,
        ILoggerFactory loggerFactory,
        string name
    )
    {
        _sessionService = sessionService;
        _scheduler = scheduler;
        _scheduledCollection = scheduledCollection;
        _enableConditions = enableConditions;
        _name = name;
        _logger = loggerFactory.CreateLogger<StandardPendingTaskRunner>();

        if (maxConcurrency.HasValue)
        {
            _throttlingSemaphore = new SemaphoreSlim(maxConcurrency.Value);
        }

        _clearTasksAtSessionEnd = clearTasksAtSessionEnd;

        // Subscribing before the first CalculateEnabled means every later condition change
        // recomputes the gate, and the initial call releases the permit if all conditions already
        // hold.
        _enableConditions.ForEach(x => x.ConditionChanged += OnConditionChanged);
        CalculateEnabled();
    }

    private void OnConditionChanged(object sender, EventArgs e)
    {
        CalculateEnabled();
    }

    private void CalculateEnabled()
    {
        // All over an empty condition list is true, so a runner with no conditions is enabled.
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
                _logger.LogInformation("{Name} setting enabled, old={OldEnabled} new={Enabled}", _name, _enabled, value);

                // Only real transitions touch the semaphore: releasing while already enabled would
                // exceed its maximum of 1, and waiting while already disabled would wait on an
                // empty semaphore.
                if (!_enabled && value)
                {
                    // ReSharper disable once MethodSupportsCancellation
                    _enabledSemaphore.Release();
                }
                else if (_enabled && !value)
                {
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
            // Starts the loop once per Add after construction or Clear; Monitor locks are
            // reentrant, so the nested lock does not block.
            CheckSessionStarted();
        }

        pending.StateChanged += OnPendingTaskStateChanged;

        var state = pending.State;

        // A task that is already ready when added is scheduled now; otherwise
        // OnPendingTaskStateChanged schedules it once it becomes ready.
        if (state.IsReady())
        {
            Schedule(pending, state);
        }
    }

    private void OnPendingTaskStateChanged(object source, PendingTaskStateChange change)
    {
        if (source is IPendingTask pending)
        {
            var state = change.NewState;

            if (state.IsReady())
            {
                Schedule(pending, state);
            }

            if (state.IsObsolete)
            {
                RemoveTask(pending);
            }
        }
    }

    private void Schedule(IPendingTask task, IPendingTaskState state)
    {
        // The time may be DateTime.MaxValue, for example from NeverTaskScheduler or from an
        // exhausted backoff.
        var time = _scheduler.Schedule(state);

        _scheduledCollection.Schedule(task, time, state.Priority);
    }

    private void RemoveTask(IPendingTask pending)
    {
        pending.StateChanged -= OnPendingTaskStateChanged;

        lock (_lock)
        {
            _taskSet.Remove(pending);
            _scheduledCollection.Remove(pending);
        }
    }

    private void CheckSessionStarted()
    {
        lock (_lock)
        {
            if (_sessionStarted == false)
            {
                _sessionStarted = true;

                FireAndForgetThrottledProcessReadyInSession();
            }
        }
    }

    private void FireAndForgetThrottledProcessReadyInSession()
    {
        _sessionService.FireAndForgetInSession(ThrottledProcessReadyAsync, false);
    }

    private Task ThrottledProcessReadyAsync(CancellationToken cancellationToken)
    {
        return ThrottleAsync(ProcessReadyAndRedispatchAsync, cancellationToken);
    }

    /// <summary>
    /// The second enabled check holds back a task taken just before the runner became disabled. The
    /// next iteration is dispatched before executing so another task can be taken while this one
    /// runs. If the take is cancelled or throws, no further iteration is dispatched.
    /// </summary>
    private async Task ProcessReadyAndRedispatchAsync(CancellationToken cancellationToken)
    {
        await CheckEnabledAsync(cancellationToken);

        var pending = await _scheduledCollection.TakeFirstReadyAsync(cancellationToken);

        await CheckEnabledAsync(cancellationToken);

        FireAndForgetThrottledProcessReadyInSession();

        await ExecuteIfReadyAsync(pending, cancellationToken);
    }

    private async Task CheckEnabledAsync(CancellationToken cancellationToken)
    {
        // Takes the permit and returns it at once, so this passes only while enabled and leaves
        // the gate unchanged.
        await _enabledSemaphore.WaitAsync(cancellationToken);

        _enabledSemaphore.Release();
    }

    private async Task ExecuteIfReadyAsync(IPendingTask pending, CancellationToken cancellationToken)
    {
        // Both the loop and ExecuteAllReadyAsync come through here, and the task runs only when
        // SetExecuting accepts the IsReady predicate.
        if (pending.SetExecuting(state => state.IsReady()))
        {
            await ExecuteTaskAsync(pending, cancellationToken);
        }
    }

    private async Task ExecuteTaskAsync(IPendingTask task, CancellationToken cancellationToken)
    {
        // Exceptions, including cancellation, are logged and swallowed, so a failing task does not
        // fault its caller or Task.WhenAll.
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
        List<IPendingTask> tasks;

        lock (_lock)
        {
            // The snapshot lets the set change while the batch runs. This path ignores schedule
            // times and the enabled gate.
            tasks = _taskSet.ToList();
        }

        return Task.WhenAll(
            tasks.Select(pending => ThrottledExecuteIfReadyAsync(pending, cancellationToken))
        );
    }

    private Task ThrottledExecuteIfReadyAsync(IPendingTask pending, CancellationToken cancellationToken)
    {
        return ThrottleAsync(token => ExecuteIfReadyAsync(pending, token), cancellationToken);
    }

    public void Clear()
    {
        lock (_lock)
        {
            // Detaches every handler before emptying the set so cleared tasks stop rescheduling
            // themselves.
            _taskSet.ForEach(pending => { pending.StateChanged -= OnPendingTaskStateChanged; });
            _taskSet.Clear();

            _scheduledCollection.Clear();
            _sessionStarted = false;
        }
    }

    public void Unload()
    {
        // Tasks outlive the session end unless the runner was built with clearTasksAtSessionEnd.
        if (_clearTasksAtSessionEnd)
        {
            Clear();

            _logger.LogInformation("Cleared pending task runner {name}", _name);
        }
    }
}
