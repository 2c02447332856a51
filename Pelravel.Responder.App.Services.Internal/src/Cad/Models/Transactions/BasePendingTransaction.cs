/*
 * Tracks the life of one pending transaction. Starting marks it as sending and awaiting a server
 * update; send completion clears sending; the matching update or an error ends it. Each public
 * notify call runs under the model's lock in a fresh update context, then runs that context's
 * post-update actions, where StatusChanged is fired, after the lock is released. Subclasses
 * override the Unsafe setters, which run with the lock held.
 */
using Pelravel.Responder.App.Services.Cad.Models.Transaction;
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Transactions;

public abstract class BasePendingTransaction<TRoot, TValue> : BaseCadSubModel<TRoot>, IPendingTransactionInternal<TValue>
    where TRoot : IRootModel
{
    private TValue? _value;
    private string? _error;

    private bool _hasError;
    private bool _awaitingUpdate;
    private bool _isSending;

    public event EventHandler? StatusChanged;

    protected BasePendingTransaction(TRoot root) : base(root)
    {
    }

    public TValue? Value
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _value;
            }
        }
        // Writes are dropped while the transaction is sending or awaiting its update, so the value
        // being sent is not replaced mid-flight.
        internal set
        {
            using (Lock.EnterScope())
            {
                if (!IsInProgress)
                {
                    _value = value;
                }
            }
        }
    }

    public string? Error
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _error;
            }
        }
    }

    public bool HasError
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _hasError;
            }
        }
    }

    public bool IsInProgress
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _isSending || _awaitingUpdate;
            }
        }
    }

    public bool AwaitingUpdate
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _awaitingUpdate;
            }
        }
    }

    protected bool CanCompleteTransactionUnsafe
    {
        get { return !_isSending && _awaitingUpdate; }
    }

    public void NotifyTransactionStarting(TValue value)
    {
        UpdateAndFireStatusChanged(context => { SetTransactionStartingUnsafe(value, context); });
    }

    /// <summary>
    /// Starting clears any earlier error and sets both flags, so IsInProgress becomes true.
    /// </summary>
    protected virtual void SetTransactionStartingUnsafe(TValue value, ICadUpdateContext context)
    {
        _value = value;
        _awaitingUpdate = true;
        _isSending = true;

        _hasError = false;
        _error = null;
    }

    public void NotifyTransactionSendComplete()
    {
        UpdateAndFireStatusChanged(SetTransactionSendCompleteUnsafe);
    }

    protected virtual void SetTransactionSendCompleteUnsafe(ICadUpdateContext context)
    {
        _isSending = false;
    }

    public void NotifyTransactionUpdateComplete()
    {
        UpdateAndFireStatusChanged(SetTransactionUpdateCompleteUnsafe);
    }

    public void NotifyTransactionUpdateComplete(ICadUpdateContext updateContext)
    {
        UpdateAndFireStatusChanged(SetTransactionUpdateCompleteUnsafe, updateContext);
    }

    protected virtual void SetTransactionUpdateCompleteUnsafe(ICadUpdateContext context)
    {
        // If the update arrives before NotifyTransactionSendComplete, _isSending is still true and
        // the transaction stays awaiting; a later update call is needed to finish it.
        if (CanCompleteTransactionUnsafe)
        {
            _awaitingUpdate = false;
        }
    }

    public void NotifyEndTransactionError(string? error = null)
    {
        UpdateAndFireStatusChanged(context => { SetEndTransactionErrorUnsafe(error, context); });
    }

    public void NotifyEndTransactionError(ICadUpdateContext updateContext, string? error = null)
    {
        UpdateAndFireStatusChanged(context => { SetEndTransactionErrorUnsafe(error, context); }, updateContext);
    }

    /// <summary>
    /// An error ends the transaction whether or not sending finished, and keeps the value. The
    /// message may be null.
    /// </summary>
    protected virtual void SetEndTransactionErrorUnsafe(string? error, ICadUpdateContext context)
    {
        _isSending = false;
        _awaitingUpdate = false;

        _hasError = true;
        _error = error;
    }

    public void Reset()
    {
        Update(Reset);
    }

    /// <summary>
    /// Unlike the notify methods, this always queues StatusChanged, even when nothing was in
    /// progress. The parameterless Reset reaches it through Update, inside the lock.
    /// </summary>
    public void Reset(ICadUpdateContext updateContext)
    {
        ResetUnsafe(updateContext);
        FireStatusChanged(updateContext);
    }

    protected virtual void ResetUnsafe(ICadUpdateContext updateContext)
    {
        _value = default;
        _isSending = false;
        _awaitingUpdate = false;

        _hasError = false;
        _error = null;
    }

    protected void UpdateAndFireStatusChanged(Action<ICadUpdateContext> update)
    {
        Update(context => { UpdateAndFireStatusChanged(update, context); });
    }

    /// <summary>
    /// StatusChanged is queued only when IsInProgress flips. For example, send complete while still
    /// awaiting the update leaves it true and fires nothing.
    /// </summary>
    private void UpdateAndFireStatusChanged(Action<ICadUpdateContext> update, ICadUpdateContext context)
    {
        var wasInProgress = IsInProgress;

        update(context);

        if (!Equals(wasInProgress, IsInProgress))
        {
            FireStatusChanged(context);
        }
    }

    /// <summary>
    /// Post-update actions, including queued events, run only after the lock is released, so
    /// handlers never run while it is held.
    /// </summary>
    private void Update(Action<ICadUpdateContext> update)
    {
        var transactionProgressCompleteUpdateContext = new CadUpdateContext();

        using (Lock.EnterScope())
        {
            update(transactionProgressCompleteUpdateContext);
        }

        transactionProgressCompleteUpdateContext.RunPostUpdateActions();
    }

    private void FireStatusChanged(ICadUpdateContext context)
    {
        context.FireEventPostUpdate(StatusChanged, this);
    }
}
