/*
 * Runs caller work as tracked tasks inside a session that is started and ended explicitly. Every
 * status check and change happens in a delegate passed to the one-permit semaphore's RunAsync, so
 * start, end and task registration do not interleave. A started session owns a cancellation source
 * whose token every task receives. Each task is recorded in _taskList for as long as it runs.
 * Ending cancels that token, refuses new tasks, waits for the recorded ones and then resets to
 * Stopped. Subclasses hook in through SessionStarting and SessionEnding.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.Util.AsyncFlow;

namespace Pelravel.Responder.Infrastructure.Identity.Internal.Session;


/// <summary>
/// Session lifecycle runs Stopped to Started to Stopping and back to Stopped; only Started accepts
/// tasks.
/// </summary>
public enum SessionStatus
{
    Stopped,
    Started,
    Stopping
}

public abstract class BaseSessionService : IUserSessionService
{
    private readonly ILogger<BaseSessionService> _logger;
    /// <summary>
    /// Running tasks keyed by their GUID id; entries are removed when each task finishes, whether
    /// it succeeds or fails.
    /// </summary>
    private readonly ConcurrentDictionary<string, SessionTaskReference> _taskList = new();
    private readonly SemaphoreSlim _semaphore = new(1, 1);
    /// <summary>
    /// Replaced on every start and disposed and set to null when the session ends, so it is
    /// non-null only while not Stopped.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource;
    private SessionStatus _status = SessionStatus.Stopped;

    public bool HasTasks => !_taskList.IsEmpty;

    public BaseSessionService(ILogger<BaseSessionService> logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Always queues the work; runInCurrentContext only controls parent-log suppression. Because
    /// this is async void, every exception, including the not-started InvalidOperationException, is
    /// logged here and never reaches the caller.
    /// </summary>
    public async void FireAndForgetInSession(Func<CancellationToken, Task> func, bool runInCurrentContext = true)
    {
        try
        {
            await RunInSessionAsync(func, queue: true, suppressParentLogging: !runInCurrentContext);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, $"Error running task in {nameof(FireAndForgetInSession)}");
        }
    }

    /// <summary>
    /// Not running in the current context means both queueing onto the thread pool and suppressing
    /// the parent logging flow.
    /// </summary>
    public Task RunInSessionAsync(Func<CancellationToken, Task> action, bool runInCurrentContext = true) => RunInSessionAsync(action, queue: !runInCurrentContext, suppressParentLogging: !runInCurrentContext);

    public Task<T> RunInSessionAsync<T>(Func<CancellationToken, Task<T>> action, bool runInCurrentContext = true) => RunInSessionAsync(action, queue: !runInCurrentContext, suppressParentLogging: !runInCurrentContext);

    /// <summary>
    /// Wraps the untyped action so it returns a null object, letting both overloads share one
    /// generic path.
    /// </summary>
    private Task RunInSessionAsync(Func<CancellationToken, Task> action, bool queue, bool suppressParentLogging) => RunInSessionAsync(async (token) =>
    {
        await action(token);
        return default(object);
    }, queue, suppressParentLogging);

    private async Task<T> RunInSessionAsync<T>(Func<CancellationToken, Task<T>> action, bool queue, bool suppressParentLogging)
    {
        // The status check and the registration happen together under the semaphore, so
        // EndSessionAsync cannot snapshot the task list between them and miss this task.
        var taskRef = await _semaphore.RunAsync(() =>
        {
            if (_status != SessionStatus.Started)
                throw new InvalidOperationException("Cannot run task in session - session not started");
            return AddTaskReference(action, queue, suppressParentLogging);
        }, default);

        try
        {
            return await taskRef.RunAsync();
        }
        finally
        {
            // Removes the entry even when the task throws. EndSessionAsync awaits its own
            // snapshot, so an early removal does not stop it waiting.
            _taskList.TryRemove(taskRef.Id, out _);
        }
    }

    private SessionTaskReference<T> AddTaskReference<T>(Func<CancellationToken, Task<T>> action, bool queue, bool suppressParentLogging)
    {
        // Capturing the current session's token here means ending the session cancels this task's
        // token.
        var sessionTaskReference = new SessionTaskReference<T>(action, _cancellationTokenSource.Token, queue, suppressParentLogging, _logger);
        _taskList[sessionTaskReference.Id] = sessionTaskReference;
        return sessionTaskReference;
    }

    public async Task StartSessionAsync()
    {
        await _semaphore.RunAsync(() =>
        {
            if (_status != SessionStatus.Stopped)
                throw new InvalidOperationException($"Cannot start session in status {_status}");

            _logger.LogInformation("Starting session");
            _cancellationTokenSource = new CancellationTokenSource();
            _status = SessionStatus.Started;
        }, default);

        // Runs after the semaphore is released, with the status already Started, so the hook can
        // itself run session tasks.
        SessionStarting();
    }

    public async Task EndSessionAsync()
    {
        // ConcurrentDictionary.Values returns a snapshot, so these are exactly the tasks
        // registered before the status changed to Stopping.
        var taskRefs = await _semaphore.RunAsync(() =>
        {
            if (_status != SessionStatus.Started)
                throw new InvalidOperationException($"Cannot end session in status {_status}");

            _logger.LogInformation("Ending session");
            _cancellationTokenSource.Cancel();
            // From here RunInSessionAsync rejects new work, and StartSessionAsync also throws
            // until the finally block restores Stopped.
            _status = SessionStatus.Stopping;
            _logger.LogInformation("Cancelled session");
            return _taskList.Values;
        }, default);

        try
        {
            // The hook runs after cancellation but before the wait, so it can react while tasks
            // are still winding down.
            SessionEnding();
            await WaitUntilCompleteAsync(taskRefs);
        }
        finally
        {
            // Reached even if the hook or the wait throws, so the service always returns to
            // Stopped and can be started again.
            await _semaphore.RunAsync(() =>
            {
                _logger.LogInformation("Completing ending session");
                _status = SessionStatus.Stopped;
                _taskList.Clear();
                _cancellationTokenSource?.Dispose();
                _cancellationTokenSource = null;
            }, default);
        }
    }

    protected virtual void SessionStarting() { }
    protected virtual void SessionEnding() { }

    private async Task WaitUntilCompleteAsync(ICollection<SessionTaskReference> taskRefs)
    {
        try
        {
            _logger.LogInformation("Awaiting {TaskCount} tasks", taskRefs.Count);
            // CompleteAsync completes when a task finishes whether it succeeded or failed, so one
            // failing task does not end the wait early; anything thrown is logged and not
            // rethrown.
            await Task.WhenAll(taskRefs.Select(x => x.CompleteAsync()));
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Error waiting for session task to complete");
        }
    }
}
