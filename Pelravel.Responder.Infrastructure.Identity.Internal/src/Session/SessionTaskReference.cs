/*
 * Runs one session task and exposes a completion signal the session waits on. RunAsync nests three
 * wrappers: parent-flow suppression around the start, optional thread-pool queueing, and a log
 * scope tagged with the task id and the caller's trace id. The base class holds the id, the
 * session token and a completion source. That source is completed whatever the outcome, so
 * CompleteAsync never reports the task's error.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.Identity.Internal.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Trace;
using Pelravel.Responder.Infrastructure.Util.AsyncFlow;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Infrastructure.Identity.Internal.Session;

public class SessionTaskReference<T> : SessionTaskReference
{
    private readonly Func<CancellationToken, Task<T>> _func;
    private readonly bool _suppressParentLogging;
    private readonly bool _queue;
    private readonly string _parentTraceId;
    private readonly ILogger _logger;

    public SessionTaskReference(Func<CancellationToken, Task<T>> func, CancellationToken token, bool queue, bool suppressParentLogging, ILogger logger) : base(token)
    {
        _func = func;
        _suppressParentLogging = suppressParentLogging;
        _queue = queue;
        _logger = logger;

        // Read in the constructor, which runs in the caller's flow before any suppression or
        // queueing, so it records the caller's trace.
        _parentTraceId = TraceIdManager.TraceId;
    }

    public async Task<T> RunAsync()
    {
        T result = default;
        try
        {
            // If func throws, result stays default, the completion source still completes, and the
            // exception still reaches the caller.
            result = await WrapSuppressing(() => WrapQueueing(() => WrapLogging(() => _func(_token))));
        }
        finally
        {
            _taskCompletionSource.TrySetResult(result);
        }

        return result;
    }

    private async Task<T> WrapSuppressing(Func<Task<T>> func)
    {
        Task<T> task;
        // The suppression scope covers only the synchronous start of the chain, including the
        // moment Task.Run captures its context. The await happens after the scope is disposed.
        using (AsyncFlowSuppressor.Suppress(_suppressParentLogging))
        {
            task = func();
        }
        return await task;
    }

    /// <summary>
    /// Queueing runs the logging wrapper and func on the thread pool instead of starting them on
    /// the caller's thread.
    /// </summary>
    private Task<T> WrapQueueing(Func<Task<T>> func) => !_queue ? func() : Task.Run(func);

    private async Task<T> WrapLogging(Func<Task<T>> func)
    {
        using (_logger.NewScope(s => s.SessionTask(Id, _parentTraceId), true))
        {
            _logger.LogDebug("Starting session task");
            try
            {
                var result = await func();
                _logger.LogDebug("Session task success");
                return result;
            }
            catch (Exception ex)
            {
                _logger.LogDebug(ex, "Session task error");
                // A bare throw keeps the original stack trace for RunInSessionAsync's caller.
                throw;
            }
        }
    }

    public override Task CompleteAsync() => _taskCompletionSource.Task;
}

public abstract class SessionTaskReference
{
    protected readonly CancellationToken _token;
    /// <summary>
    /// Untyped, so the session can await tasks of any result type through the base class.
    /// </summary>
    protected readonly TaskCompletionSource<object> _taskCompletionSource;

    protected SessionTaskReference(CancellationToken token)
    {
        Id = Guid.NewGuid().ToString();
        _token = token;
        _taskCompletionSource = new TaskCompletionSource<object>();
    }

    public string Id { get; }
    public abstract Task CompleteAsync();
}
