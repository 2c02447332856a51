using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Cancellation;

namespace Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

public abstract class BasePendingTask : IPendingTask
{
    private readonly ILogger _logger;
    private readonly ResettableCancellationTokenSource _taskCancellationSource = new();
    private readonly object _lock = new();

    //All task properties are wrapped/protected as private to avoid direct access
    private bool _isObsolete;
    private bool _isPending;
    private bool _isExecuting;
    private int _failureCount;
    private int _priority;
    private DateTime? _lastExecutionStarted;
    private DateTime? _lastExecutionCompleted;

    protected BasePendingTask(ILogger logger)
    {
        _logger = logger;
    }

    public event EventHandler<PendingTaskStateChange> StateChanged;
    public IPendingTaskState State
    {
        get { lock (_lock) { return StateUnsafe; } }
    }

    private PendingTaskState StateUnsafe =>
        new PendingTaskState(_isObsolete, _isPending, _isExecuting, _failureCount, _priority,
            _lastExecutionStarted, _lastExecutionCompleted);
    
    private void UpdateState(Action<IPendingTaskState> update, bool forceStateChange = false)
    {
        PendingTaskState oldState;
        PendingTaskState newState;

        lock (_lock)
        {
            oldState = StateUnsafe;
            update(oldState);
            newState = StateUnsafe;
        }

        if (!oldState.Equals(newState) || forceStateChange)
        {
            OnStateChanged(oldState, newState);
        }
    }
    
    private void OnStateChanged(IPendingTaskState oldState, IPendingTaskState newState) =>
        StateChanged?.Invoke(this, new PendingTaskStateChange(oldState, newState));
    
    protected void SetPending(bool resetFailureCount = true)
    {
        UpdateState(_ =>
        {
            _isPending = true;
            if (resetFailureCount)
                _failureCount = 0;
        });
    }

    protected void SetPendingWithPriority(int priority)
    {
        UpdateState(_ =>
        {
            _isPending = true;
            _priority = priority;
        });
    }

    protected void SetPendingIfNotExecuting()
    {
        UpdateState(_ =>
        {
            if (!_isExecuting)
            {
                _isPending = true;
            }
        });
    }

    protected void CancelExecutingAndSetPending(bool resetFailureCount = true)
    {
        UpdateState(_ =>
        {
            _taskCancellationSource.Cancel();
            _isPending = true;
            if (resetFailureCount)
                _failureCount = 0;
        }, true);
    }

    protected void CancelExecutingAndSetNotPending()
    {
        UpdateState(_ =>
        {
            _taskCancellationSource.Cancel();
            _isPending = false;
        });
    }

    protected void CancelExecutingAndSetObsolete()
    {
        UpdateState(_ =>
        {
            _taskCancellationSource.Cancel();
            _isObsolete = true;
            _isPending = false;
        });
    }
    
    public bool SetExecuting(Predicate<IPendingTaskState> predicate)
    {
        var setIsExecuting = false;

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

    protected enum ExecutionResult { Success, Failure, PermanentSuccess, PermanentFailure, }
    
    private void CompleteExecution(ExecutionResult result)
    {
        UpdateState(state =>
        {
            switch (result)
            {
                case ExecutionResult.Success:
                    _failureCount = 0;
                    break;
                case ExecutionResult.Failure:
                    _isPending = true;
                    ++_failureCount;
                    break;
                case ExecutionResult.PermanentSuccess:
                    _isObsolete = true;
                    break;
                case ExecutionResult.PermanentFailure:
                    _isObsolete = true;
                    ++_failureCount;
                    break;
            }

            _isExecuting = false;
            _lastExecutionCompleted = DateTime.Now;
        });
    }

    protected void SetObsolete() =>
        UpdateState(state =>
        {
            _isObsolete = true;
            _isPending = false;
        });

    protected void SetPriority(int priority) =>
        UpdateState(state =>
        {
            _priority = priority;
        });
    
    public async Task ExecuteAsync(CancellationToken cancellationToken)
    {
        var linkedTokenSource = _taskCancellationSource.GetLinkedToken(cancellationToken);

        ExecutionResult result;
        using (_logger.NewScope(scope => AddPendingTaskState(scope), true))
        {
            result = await ExecuteCatchingExceptionAsync(linkedTokenSource);
        }
        
        CompleteExecution(result);
    }

    private ILogScope AddPendingTaskState(ILogScope scope)
    {
        var s = State;
        return scope.AddProperty("taskFailureCount", s.FailureCount).AddProperty("taskLastExecutionCompleted", s.LastExecutionCompleted).AddProperty("taskLastExecutionStarted", s.LastExecutionStarted).AddProperty("taskPriority", s.Priority);
    }

    private async Task<ExecutionResult> ExecuteCatchingExceptionAsync(CancellationToken cancellationToken)
    {
        try
        {
            cancellationToken.ThrowIfCancellationRequested(); 
            return await TryExecuteAsync(cancellationToken);
        }
        catch (Exception e)
        {
            _logger.LogError(e, $"Unexpected exception in pending task"); //Don't expect exceptions, but does not mean derived classes still handling right.
            return ExecutionResult.Failure;
        }
    }
    
    /// <summary>
    /// Override for custom results
    /// Return ExecutionResult.Permanent-success/failure to avoid subsequent execution attempts (may also check task State)... 
    /// </summary>
    /// <param name="cancellationToken">Access for cancellation</param>
    /// <returns>Execution result code</returns>
    protected virtual async Task<ExecutionResult> TryExecuteAsync(CancellationToken cancellationToken)
    {
        try
        {
            await DoExecuteAsync(cancellationToken);
            return ExecutionResult.Success;
        }
        catch (Exception)
        {
            return ExecutionResult.Failure;
        }
    }

    protected virtual Task DoExecuteAsync(CancellationToken cancellationToken) => throw new NotImplementedException("PendingTask.DoExecuteAsync not implemented");
}
