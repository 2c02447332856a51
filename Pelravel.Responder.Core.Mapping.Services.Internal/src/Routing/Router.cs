/*
 * Runs driving-route solves to one destination as a background pending task and publishes progress
 * through immutable state snapshots. Callers set the destination with Initialize, then either call
 * StartSolve and watch StateChanged, or await SolveAsync, which subscribes to the same event.
 * Every state transition goes through UpdateState, which swaps the snapshot under a lock and
 * raises StateChanged only when the solve state changed or a new attempt result arrived.
 * TryExecuteAsync is the task body: it marks the solve in progress, calls the route solver, and
 * records the result, flagging a retry when the result is an error and retry was requested.
 */
using System;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Configuration.Configs;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Core.Mapping.Util.ArcGis.Network;
using Pelravel.Responder.Infrastructure.PendingTask;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Routing
{
    public class Router : PendingTask.BasePendingTask, IRouter
    {
        /// <summary>
        /// Guards _routerState; each change replaces the whole snapshot instead of mutating it.
        /// </summary>
        private readonly object _lock = new object();
        private readonly IRouteSolver _routeSolver;
        /// <summary>
        /// Dereferenced with ! in TryExecuteAsync, so Initialize has to run before any solve
        /// executes.
        /// </summary>
        private RouteStop? _destination;
        private RouterState _routerState;

        public event EventHandler<RouterEventArgs>? StateChanged;

        public Router(ILogger<Router> logger, IRouteSolver routeSolver)
            : base(logger)
        {
            _routeSolver    = routeSolver;
            _routerState    = RouterState.InitialInactive();
        }

        public void Initialize(RouteStop destination)
        {
            _destination = destination;
        }

        public IRouterState State
        {
            get
            {
                lock(_lock)
                {
                    return _routerState;
                }
            }
        }

        private bool RetryOnError
        {
            get
            {
                lock(_lock)
                {
                    return _routerState.RetryOnError;
                }
            }
        }

        /// <summary>
        /// Cancels first so a running solve is stopped and the state becomes INACTIVE before the
        /// base task is torn down.
        /// </summary>
        public override void Dispose()
        {
            CancelSolve();
            base.Dispose();
        }

        /// <summary>
        /// Completes with the first attempt result reported after this call, including an error
        /// result; it does not wait for a later successful attempt.
        /// </summary>
        public async Task<IRouteResult> SolveAsync(CancellationToken cancellationToken)
        {
            var taskCompletionSource = new TaskCompletionSource<IRouteResult>();

            void handleStateUpdate(object? e, RouterEventArgs args)
            {
                if(args.SolveAttemptCompleted)
                {
                    StateChanged -= handleStateUpdate;
                    taskCompletionSource.TrySetResult(args.State.LatestSolveAttemptResult!);
                }
            };
            // Subscribing before StartSolve means an attempt that finishes quickly cannot complete
            // before the handler is attached.
            StateChanged += handleStateUpdate;

            StartSolve();

            // If the token is already cancelled, Register runs the callback at once, cancelling
            // the solve that was just started. Disposing the registration when the method returns
            // stops a later cancellation from cancelling a newer solve.
            await using CancellationTokenRegistration registration = cancellationToken.Register(delegate
            {
                StateChanged -= handleStateUpdate;
                CancelSolve();
                taskCompletionSource.TrySetCanceled(cancellationToken);
            });

            return await taskCompletionSource.Task;
        }

        public void StartSolve(bool retryOnError = false)
        {
            // Any running attempt is cancelled, so only the most recent request produces a result.
            CancelExecutingAndSetPending();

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

            // Unlike CancelSolve, this discards the last attempt result and the last found route.
            UpdateState(_ => RouterState.InitialInactive());
        }


        protected override async Task<ExecutionResult> TryExecuteAsync(CancellationToken cancellationToken)
        {
            UpdateState(s => s.SolveInProgress());

            IRouteResult result = await _routeSolver.SolveRouteAsync(
                _destination!,
                cancellationToken);

            // Reads the flag under the lock, so a StartSolve or CancelSolve during the await is
            // taken into account.
            bool retry = result.IsError && RetryOnError;

            // When retrying, the state returns to SOLVE_PENDING with RetryOnError kept true.
            UpdateState(state => state.SolveResult(result, retry));

            return retry ? ExecutionResult.IncompleteRetry : ExecutionResult.Completed;
        }

        private void UpdateState(Func<RouterState, RouterState> update)
        {
            RouterEventArgs args;

            lock(_lock)
            {
                RouterState prev = _routerState;
                RouterState next = update(prev);
            
                _routerState = next;

                // A completed attempt is detected by reference: the result counts as new only when
                // it differs from the previous snapshot's result. Transitions that copy the old
                // result therefore never report completion again.
                IRouteResult? result = next.LatestSolveAttemptResult is not null &&
                    next.LatestSolveAttemptResult != prev.LatestSolveAttemptResult ? next.LatestSolveAttemptResult : null;

                args = new RouterEventArgs
                {
                    SolveAttemptCompleted   = result is not null,
                    RouteFound              = result is not null && result.Route is not null,
                    SolveStateChanged       = next.SolveState != prev.SolveState,
                    State                   = next
                };
            }

            // The event is raised after the lock is released, so handlers never run while the lock
            // is held.
            if(args.SolveStateChanged || args.SolveAttemptCompleted || args.RouteFound)
            {
                Logger.LogDebug(
                    "Router state changed: {solveState} - attempt completed {attemptCompleted}, route found {routeFound}",
                    args.State.SolveState, args.SolveAttemptCompleted, args.RouteFound);
                StateChanged?.Invoke(this, args);
            }
        }


        private class RouterState : IRouterState
        {
            public static RouterState InitialInactive() => new()
            {
                SolveState          = IRouterState.RouteSolveState.INACTIVE
            };

            public RouterState SolvePending(bool retryOnError) => new()
            {
                SolveState              = IRouterState.RouteSolveState.SOLVE_PENDING,
                RetryOnError            = retryOnError,
                LatestSolveAttemptResult      = LatestSolveAttemptResult,
                LatestFoundRoute        = LatestFoundRoute
            };

            public RouterState SolveInProgress() => new()
            {
                SolveState              = IRouterState.RouteSolveState.SOLVING,
                RetryOnError            = RetryOnError,
                LatestSolveAttemptResult      = LatestSolveAttemptResult,
                LatestFoundRoute        = LatestFoundRoute
            };

            /// <summary>
            /// Clears RetryOnError so a cancelled solve is not retried.
            /// </summary>
            public RouterState SolveCancelled() => new()
            {
                SolveState              = IRouterState.RouteSolveState.INACTIVE,
                RetryOnError            = false,
                LatestSolveAttemptResult      = LatestSolveAttemptResult,
                LatestFoundRoute        = LatestFoundRoute
            };

            public RouterState SolveResult(IRouteResult result, bool retry) => new()
            {
                SolveState              = retry ? IRouterState.RouteSolveState.SOLVE_PENDING : IRouterState.RouteSolveState.INACTIVE,
                LatestSolveAttemptResult      = result,
                LatestFoundRoute        = result?.Route ?? LatestFoundRoute,
                RetryOnError            = retry
            };

            public IRouterState.RouteSolveState SolveState      { get; init; }
            public IRouteResult?                LatestSolveAttemptResult { get; init; }
            public IRoute?                      LatestFoundRoute{ get; init; }
            public bool RetryOnError                            { get; init; }
        }
    }
}
