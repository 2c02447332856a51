/*
 * Solves a route to one destination as a background pending task and publishes each step as an
 * immutable state snapshot. Initialize stores the destination. StartSolve cancels any running
 * attempt and marks the state pending, CancelSolve and Clear stop the work, and TryExecuteAsync is
 * the task body that calls the solver. Every transition goes through UpdateState, which swaps the
 * snapshot under the lock and raises StateChanged after the lock is released, and only when the
 * solve state changed or a new attempt result arrived. SolveAsync listens to that event to turn
 * one solve into an awaitable call.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Routing;

public class Router : BasePendingTask, IRouter, IDisposable, IParameterized<RouteStop>
{
    private readonly object _lock = new(); // Lock to make sure that the state remains consistent since it's accessed from multiple threads.
    private readonly ILogger<Router> _logger;
    private readonly IRouteSolver _routeSolver;
    
    /// <summary>
    /// Read with ! in TryExecuteAsync, so Initialize has to run before any solve executes.
    /// </summary>
    private RouteStop? _destination;

    private RouterState _routerState;

    public Router(ILogger<Router> logger, IRouteSolver routeSolver)
        : base(logger)
    {
        _logger = logger;
        _routeSolver = routeSolver;
        _routerState = RouterState.InitialInactive();
    }

    public void Initialize(RouteStop destination)
    {
        _destination = destination;
    }

    public IRouterState State
    {
        get
        {
            lock (_lock)
            {
                return _routerState;
            }
        }
    }

    /// <summary>
    /// Read under the lock so TryExecuteAsync sees a StartSolve or CancelSolve that ran while the
    /// solver was being awaited.
    /// </summary>
    private bool RetryOnError
    {
        get
        {
            lock (_lock)
            {
                return _routerState.RetryOnError;
            }
        }
    }

    /// <summary>
    /// Stops any running attempt and leaves the state inactive with retry cleared.
    /// </summary>
    public void Dispose()
    {
        CancelSolve();
    }

    public async Task<IRouteResult> SolveAsync(CancellationToken cancellationToken)
    {
        TaskCompletionSource<IRouteResult> taskCompletionSource = new();

        // Skips changes that carry no new attempt result, so the first completed attempt finishes
        // the task even when it is an error, and the handler then unsubscribes itself.
        void OnRouterOnStateChanged(object? e, RouterEventArgs args)
        {
            if (!args.SolveAttemptCompleted)
                return;

            StateChanged -= OnRouterOnStateChanged;
            taskCompletionSource.TrySetResult(args.State.LatestSolveAttemptResult!);
        }

        // Subscribed before StartSolve so that an attempt which finishes at once cannot complete
        // unseen.
        StateChanged += OnRouterOnStateChanged;
        StartSolve();

        // An already cancelled token runs this callback at once and cancels the solve just
        // started. Disposing the registration on return stops a later cancellation from cancelling
        // a newer solve. Whichever of TrySetResult and TrySetCanceled runs first decides the
        // outcome.
        await using CancellationTokenRegistration _ = cancellationToken.Register(() =>
        {
            StateChanged -= OnRouterOnStateChanged;
            CancelSolve();
            taskCompletionSource.TrySetCanceled(cancellationToken);
        });

        return await taskCompletionSource.Task;
    }

    public void StartSolve(bool retryOnError = false)
    {
        // Cancels a running attempt first, so only the latest request reports a result.
        CancelExecutingAndSetPending(true);
        UpdateState(state => state.SolvePending(retryOnError));
    }

    public void CancelSolve()
    {
        CancelExecutingAndSetNotPending();
        UpdateState(state => state.SolveCancelled());
    }

    public void Clear()
    {
        CancelExecutingAndSetNotPending();
        // Unlike CancelSolve, this drops the last attempt result and the last found route.
        UpdateState(_ => RouterState.InitialInactive());
    }

    protected override async Task<ExecutionResult> TryExecuteAsync(CancellationToken cancellationToken)
    {
        UpdateState(s => s.SolveInProgress());

        IRouteResult result = await _routeSolver.SolveRouteAsync(_destination!, cancellationToken);

        // A retry happens only for an error result, and only when the pending request asked for
        // retries.
        bool retry = result.IsError && RetryOnError;

        UpdateState(state => state.SolveResult(result, retry));

        // Failure goes with a state that is back at Pending with RetryOnError still true; success
        // or an error that is not retried leaves the state Inactive.
        return retry ? ExecutionResult.Failure : ExecutionResult.Success;
    }

    private void UpdateState(Func<RouterState, RouterState> update)
    {
        RouterEventArgs args;

        lock (_lock)
        {
            RouterState oldState = _routerState;

            RouterState newState = update(oldState);

            _routerState = newState;

            // We don't care about the actual result because we'd be just checking null which the bool does anyways.
            bool attemptCompleted = newState.LatestSolveAttemptResult is not null && !ReferenceEquals(newState.LatestSolveAttemptResult, oldState.LatestSolveAttemptResult);

            // Example: SolvePending after a finished attempt copies the old result reference, so
            // SolveAttemptCompleted stays false and only SolveStateChanged can be true.
            args = new RouterEventArgs
            {
                SolveAttemptCompleted = attemptCompleted,
                RouteFound = attemptCompleted && newState.LatestSolveAttemptResult?.Route is not null,
                SolveStateChanged = newState.SolveState != oldState.SolveState,
                State = newState
            };
        }

        // Runs outside the lock, so handlers never execute while the lock is held.
        if (args.SolveStateChanged || args.SolveAttemptCompleted || args.RouteFound)
        {
            _logger.LogDebug(
                "Router state changed: {solveState} - attempt completed {attemptCompleted}, route found {routeFound}",
                args.State.SolveState,
                args.SolveAttemptCompleted,
                args.RouteFound);

            StateChanged?.Invoke(this, args);
        }
    }

    public event EventHandler<RouterEventArgs>? StateChanged;

    /// <summary>
    /// Each transition returns a new instance, so a snapshot already handed out through State never
    /// changes.
    /// </summary>
    private class RouterState : IRouterState
    {
        public IRouterState.RouteSolveState SolveState { get; init; }
        public IRouteResult? LatestSolveAttemptResult { get; init; }
        public IRoute? LatestFoundRoute { get; init; }
        public bool RetryOnError { get; init; }

        public static RouterState InitialInactive()
        {
            return new RouterState
            {
                SolveState = IRouterState.RouteSolveState.Inactive
            };
        }

        public RouterState SolvePending(bool retryOnError)
        {
            return new RouterState
            {
                SolveState = IRouterState.RouteSolveState.Pending,
                RetryOnError = retryOnError,
                LatestSolveAttemptResult = LatestSolveAttemptResult,
                LatestFoundRoute = LatestFoundRoute
            };
        }

        public RouterState SolveInProgress()
        {
            return new RouterState
            {
                SolveState = IRouterState.RouteSolveState.InProgress,
                RetryOnError = RetryOnError,
                LatestSolveAttemptResult = LatestSolveAttemptResult,
                LatestFoundRoute = LatestFoundRoute
            };
        }

        /// <summary>
        /// Clears RetryOnError so a cancelled solve is not retried, but keeps the last attempt
        /// result and the last found route.
        /// </summary>
        public RouterState SolveCancelled()
        {
            return new RouterState
            {
                SolveState = IRouterState.RouteSolveState.Inactive,
                RetryOnError = false,
                LatestSolveAttemptResult = LatestSolveAttemptResult,
                LatestFoundRoute = LatestFoundRoute
            };
        }

        /// <summary>
        /// Example: attempt one finds route R1 and attempt two errors; LatestSolveAttemptResult is
        /// then the error while LatestFoundRoute stays R1.
        /// </summary>
        public RouterState SolveResult(IRouteResult? result, bool retry)
        {
            return new RouterState
            {
                SolveState = retry ? IRouterState.RouteSolveState.Pending : IRouterState.RouteSolveState.Inactive,
                LatestSolveAttemptResult = result,
                LatestFoundRoute = result?.Route ?? LatestFoundRoute,
                RetryOnError = retry
            };
        }
    }
}
