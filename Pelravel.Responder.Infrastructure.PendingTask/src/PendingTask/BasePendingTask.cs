/*
 * Implements a task as a locked state machine with pending, executing and obsolete flags, a
 * failure count, a priority and run timestamps. Every mutation goes through UpdateState, which
 * snapshots the state under _lock, applies the change and raises StateChanged after the lock is
 * released, but only when the snapshots differ or a change is forced. A caller claims a run with
 * SetExecuting and then awaits ExecuteAsync, which runs DoExecuteAsync inside a log scope, turns
 * any exception into Failure and records the outcome through CompleteExecution. Derived classes
 * drive scheduling only through the protected Set and Cancel helpers.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Cancellation;

namespace Pelravel.Responder.Infrastructure.PendingTask.PendingTask
{
    //This class keeps the implementations of state management methods private ... derived classes just need to do SetPending/etc
    public abstract partial class BasePendingTask: IPendingTask
    {
        /// <summary>
        /// Raised outside the lock on whichever thread made the change, so handlers run without
        /// holding _lock.
        /// </summary>
        public event EventHandler<PendingTaskStateChange> StateChanged;
        
        //Protected
        protected readonly ILogger Logger;
        
        //Private
        private readonly object _lock = new object();
        /// <summary>
        /// Cancelled by the Cancel helpers and Reset by SetExecuting when a run is claimed;
        /// ExecuteAsync derives each run's token from it.
        /// </summary>
        private readonly ResettableCancellationTokenSource _taskCancellationSource = new ResettableCancellationTokenSource();
        private bool _isObsolete;
        private bool _isPending;
        private bool _isExecuting;
        private int _failureCount;
        /// <summary>
        /// Defaults to Lowest, the enum's first member, until a setter assigns a priority.
        /// </summary>
        private SchedulePriority _priority;
        private DateTime? _lastExecutionStarted;
        private DateTime? _lastExecutionCompleted;

        protected BasePendingTask(ILogger logger)
        {
            Logger = logger;
        }

        public IPendingTaskState State
        {
            get
            {
                lock (_lock)
                {
                    return StateUnsafe;
                }
            }
        }

        /// <summary>
        /// Callers must hold _lock so that all seven fields are read as one consistent snapshot.
        /// </summary>
        private PendingTaskState StateUnsafe =>
            new PendingTaskState(_isObsolete, _isPending, _isExecuting, _failureCount, _priority, _lastExecutionStarted, _lastExecutionCompleted);

        /// <summary>
        /// The delegate receives the old snapshot for reading but writes the fields directly; the
        /// comparison and the event both happen after the lock is released.
        /// </summary>
        private void UpdateState(Action<IPendingTaskState> update, bool forceStateChange = false)
        {
            PendingTaskState oldState, newState;
            
            lock (_lock)
            {
                oldState = StateUnsafe;
                update(oldState);
                newState = StateUnsafe;
            }

            // Equals compares every stored field, so SetPending on a task that is already pending
            // at Normal with zero failures raises nothing.
            if (!oldState.Equals(newState) || forceStateChange)
            {
                OnStateChanged(oldState, newState);
            }
        }

        private void OnStateChanged(IPendingTaskState oldState, IPendingTaskState newState)
        {
            StateChanged?.Invoke(this, new PendingTaskStateChange(oldState, newState));
        }
        
        //=============================================================================
        // Task orchestration state changes
        //=============================================================================
        protected void SetPending(SchedulePriority? priority = null, bool resetFailureCount = true) => UpdateState(_ =>
        {
            _isPending = true;
            if (resetFailureCount) _failureCount = 0;
            // A null priority resets to Normal instead of keeping the current value:
            // SetPriority(High) followed by SetPending() leaves the task at Normal.
            _priority = priority ?? SchedulePriority.Normal;
        });

        /// <summary>
        /// A request made while the task runs is dropped, and this overload never touches the
        /// priority.
        /// </summary>
        protected void SetPendingIfNotExecuting() => UpdateState(_ =>
        {
            if(!_isExecuting)
                _isPending = true;
        });
        
        protected void SetPendingIfNotExecuting(SchedulePriority priority) => UpdateState(_ =>
        {
            // The priority is applied even while the task is executing; only the pending flag
            // waits for execution to end.
            _priority = priority;
            if(!_isExecuting)
                _isPending = true;
        });

        /// <summary>
        /// forceStateChange raises StateChanged even when no field changed, for example on a task
        /// that is already pending with zero failures.
        /// </summary>
        protected void CancelExecutingAndSetPending(bool resetFailureCount = true) => UpdateState(_ =>
        {
            _taskCancellationSource.Cancel();
            _isPending = true;
            if (resetFailureCount) _failureCount = 0;
        }, forceStateChange: true);

        /// <summary>
        /// Without a force flag, calling this on an idle task that is not pending cancels the
        /// source but raises no event.
        /// </summary>
        protected void CancelExecutingAndSetNotPending() => UpdateState(_ =>
        {
            _taskCancellationSource.Cancel();
            _isPending = false;
        });
        
        protected void CancelExecutingAndSetObsolete() => UpdateState(_ =>
        {
            // Cancellation happens only on the first transition to obsolete; repeat calls rewrite
            // the flags but leave the token source alone.
            if(!_isObsolete) _taskCancellationSource.Cancel();
            _isObsolete = true;
            _isPending = false;
        });
        
        /// <summary>
        /// The predicate sees the snapshot taken before the update, under the same lock, so the
        /// check and the claim happen together. Returns true only when the predicate held and the
        /// task was not already executing. If the predicate holds for a task that is already
        /// running, pending is still cleared, the start time restamped and the source reset, but
        /// the method returns false.
        /// </summary>
        public bool SetExecuting(Predicate<IPendingTaskState> predicate)
        {
            bool setIsExecuting = false;
            UpdateState(state =>
            {
                if (predicate(state))
                {
                    setIsExecuting = !_isExecuting;
                    _isExecuting = true;
                    _isPending = false;
                    _lastExecutionStarted = DateTime.Now;
                    _taskCancellationSource.Reset();
                }
            });
            return setIsExecuting;
        }
        
        /// <summary>
        /// Runs once at the end of each ExecuteAsync; every outcome clears the executing flag and
        /// stamps the completion time.
        /// </summary>
        private void CompleteExecution(ExecutionResult result) => UpdateState(state =>
        {
            switch (result)
            {
                case ExecutionResult.Success:
                    _failureCount = 0;
                    break;
                // Two Failures in a row give FailureCount 2 and IsFailing true, and the task stays
                // pending until a Success resets the count to 0.
                case ExecutionResult.Failure:
                    _isPending = true; // Retry
                    _failureCount++;
                    break;
                // Only a TryExecuteAsync override can yield the two Permanent results, because the
                // base version returns only Success or Failure. Both set obsolete and leave
                // pending as it was; PermanentSuccess keeps the failure count and PermanentFailure
                // adds one.
                case ExecutionResult.PermanentSuccess:
                    _isObsolete = true;
                    break;
                case ExecutionResult.PermanentFailure:
                    _isObsolete = true;
                    _failureCount++;
                    break;
            }
            _isExecuting = false;
            _lastExecutionCompleted = DateTime.Now;
        });

        //=============================================================================
        // Task state changes rarely used by derived classes
        //=============================================================================
        protected void SetPriority(SchedulePriority priority) => UpdateState(state =>
        {
            // Raises StateChanged only when the priority actually changes.
            _priority = priority;
        });
        
        //=============================================================================
        // Execution
        //=============================================================================
        public async Task ExecuteAsync(CancellationToken cancellationToken)
        {
            // Combines the task's own source with the caller's token for this run.
            CancellationToken taskCancellationToken = _taskCancellationSource.GetLinkedToken(cancellationToken);
            ExecutionResult result;
            // Scopes the run's logs with the failure count, the last timestamps and the priority
            // gathered by AddPendingTaskState.
            using (Logger.NewScope(s =>
            {
                AddPendingTaskState(s);
            }, true))
            {
                result = await ExecuteCatchingExceptionAsync(taskCancellationToken);
            }
            // Runs after the scope is disposed, with any exception already turned into a result,
            // so a task that throws still reaches CompleteExecution.
            if (result == ExecutionResult.Failure && taskCancellationToken.IsCancellationRequested && !cancellationToken.IsCancellationRequested)
                result = ExecutionResult.Cancelled;
            CompleteExecution(result);
        }

        private ILogScope AddPendingTaskState(ILogScope scope)
        {
            // Takes one locked snapshot so the four logged properties agree with each other.
            IPendingTaskState state = State;
            return scope
                .AddProperty("taskFailureCount", state.FailureCount)
                .AddProperty("taskLastExecutionCompleted", state.LastExecutionCompleted)
                .AddProperty("taskLastExecutionStarted", state.LastExecutionStarted)
                .AddProperty("taskPriority", state.Priority);
        }

        private async Task<ExecutionResult> ExecuteCatchingExceptionAsync(CancellationToken cancellationToken)
        {
            try
            {
                // A task cancelled between SetExecuting and this point never runs: the throw is
                // caught below, logged and returned as Failure; ExecuteAsync records a cancel from
                // the task's own source as Cancelled, leaving pending and FailureCount as set.
                cancellationToken.ThrowIfCancellationRequested();
                return await TryExecuteAsync(cancellationToken);
            }
            catch (Exception e)
            {
                // Catches what TryExecuteAsync overrides let escape; the base TryExecuteAsync
                // logs exceptions from DoExecuteAsync and returns Failure itself.
                Logger.LogError(e, "Unexpected exception in pending task");
                return ExecutionResult.Failure;
            }
        }

        /// <summary>
        /// Maps DoExecuteAsync completing to Success and any exception to Failure; overrides can
        /// return the Permanent results to retire the task.
        /// </summary>
        protected virtual async Task<ExecutionResult> TryExecuteAsync(CancellationToken cancellationToken)
        {
            try
            {
                await DoExecuteAsync(cancellationToken);
                return ExecutionResult.Success;
            }
            catch (Exception e)
            {
                // Do not mark complete
                Logger.LogError(e, "Exception in pending task execution");
                return ExecutionResult.Failure;
            }
        }
        
        //=============================================================================
        // Methods for derived classes to override
        //=============================================================================
        protected virtual Task DoExecuteAsync(CancellationToken cancellationToken)
        {
            // A derived class must override this or TryExecuteAsync; otherwise every run ends as
            // Failure through this exception.
            throw new NotImplementedException("PendingTask.DoExecuteAsync not implemented");
        }

        /// <summary>
        /// Disposes the source under _lock so that disposal does not overlap a state update that
        /// cancels or resets it.
        /// </summary>
        public virtual void Dispose()
        {
            lock (_lock)
            {
                _taskCancellationSource?.Dispose();
            }
        }
        
        /// <summary>
        /// Outcome of one run, consumed only by CompleteExecution.
        /// </summary>
        protected enum ExecutionResult { Success, Failure, PermanentSuccess, PermanentFailure, Cancelled }
    }
}
