/*
 * Tracks the lifecycle of one pending CAD transaction. It starts with a value, the send completes,
 * and it finishes either when an update arrives or with an error. Each Notify method applies its
 * state change under the shared Lock inside a fresh CadUpdateContext, then runs that context's
 * post-update actions after the lock is released. StatusChanged is queued through the update
 * context, and the Notify methods raise it only when IsInProgress flips. The *Unsafe methods
 * assume the lock is already held and are virtual so derived transactions can extend each step.
 */
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Transaction;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using System;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Transactions
{
    public abstract class BasePendingTransaction<TRoot, TValue> : BaseCadSubModel<TRoot>, IPendingTransactionInternal<TValue>
        where TRoot : ICadRootModel
    {
        public event EventHandler StatusChanged;

        private TValue _value;
        private string _error;
        private bool _hasError;
        private bool _awaitingUpdate;
        private bool _isSending;

        protected BasePendingTransaction(TRoot root) : base(root)
        {
        }

        public TValue Value
        {
            get
            {
                lock (Lock)
                {
                    return _value;
                }
            }

            // Writes are ignored while a transaction is in progress, so an incoming value cannot
            // replace the one being sent or awaited.
            internal set
            {
                lock (Lock)
                {
                    if (IsInProgress)
                    {
                        return;
                    }

                    _value = value;
                }
            }
        }

        public string Error
        {
            get
            {
                lock (Lock)
                {
                    return _error;
                }
            }
        }

        public bool HasError
        {
            get
            {
                lock (Lock)
                {
                    return _hasError;
                }
            }
        }

        /// <summary>
        /// True from NotifyTransactionStarting until both the send and the awaited update have
        /// completed, or until an error or a reset ends the transaction.
        /// </summary>
        public bool IsInProgress
        {
            get
            {
                lock (Lock)
                {
                    return _isSending || _awaitingUpdate;
                }
            }
        }

        public bool AwaitingUpdate
        {
            get
            {
                lock (Lock)
                {
                    return _awaitingUpdate;
                }
            }
        }

        /// <summary>
        /// An update completes the transaction only after sending has finished. Trace: after
        /// Starting, sending and awaiting are both true; an update arriving then changes nothing;
        /// after SendComplete the transaction is still awaiting, and a later update is needed to
        /// end it.
        /// </summary>
        protected bool CanCompleteTransactionUnsafe => !_isSending && _awaitingUpdate;

        public void NotifyTransactionStarting(TValue value)
        {
            UpdateAndFireStatusChanged(context => SetTransactionStartingUnsafe(value, context));
        }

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

        /// <summary>
        /// Applies the change directly against the caller's context, leaving that caller to run the
        /// post-update actions.
        /// </summary>
        public void NotifyTransactionUpdateComplete(ICadUpdateContext updateContext)
        {
            UpdateAndFireStatusChanged(SetTransactionUpdateCompleteUnsafe, updateContext);
        }

        protected virtual void SetTransactionUpdateCompleteUnsafe(ICadUpdateContext context)
        {
            if (CanCompleteTransactionUnsafe)
            {
                _awaitingUpdate = false;
            }
        }

        public void NotifyEndTransactionError(string error = null)
        {
            UpdateAndFireStatusChanged(context => SetEndTransactionErrorUnsafe(error, context));
        }

        public void NotifyEndTransactionError(ICadUpdateContext updateContext, string error = null)
        {
            UpdateAndFireStatusChanged(context => SetEndTransactionErrorUnsafe(error, context), updateContext);
        }

        /// <summary>
        /// Clears both progress flags, so an error ends the transaction and fires StatusChanged if
        /// it was in progress.
        /// </summary>
        protected virtual void SetEndTransactionErrorUnsafe(string error, ICadUpdateContext context)
        {
            _isSending = false;
            _awaitingUpdate = false;
            _hasError = true;
            _error = error;
        }

        /// <summary>
        /// Reset everything to default, but does not update the backend
        /// </summary>
        public void Reset()
        {
            // The method group Reset binds to the Reset(ICadUpdateContext) overload, so
            // ResetUnsafe runs under the lock and StatusChanged fires every time, even if nothing
            // was in progress.
            Update(Reset);
        }

        /// <summary>
        /// Reset everything to default, but does not update the backend
        /// </summary>
        /// <param name="updateContext">Use this api if you're calling this method with callback from StatusChanged,
        /// otherwise use Reset()</param>
        public void Reset(ICadUpdateContext updateContext)
        {
            ResetUnsafe();
            FireStatusChanged(updateContext);
        }

        protected virtual void ResetUnsafe()
        {
            _value = default;
            _isSending = false;
            _awaitingUpdate = false;
            _hasError = false;
            _error = null;
        }

        protected void UpdateAndFireStatusChanged(Action<ICadUpdateContext> update)
        {
            Update(context => UpdateAndFireStatusChanged(update, context));
        }

        private void UpdateAndFireStatusChanged(Action<ICadUpdateContext> update, ICadUpdateContext context)
        {
            // Reading IsInProgress re-enters Lock, which Monitor allows on the same thread.
            // Starting from idle takes it from false to true and fires the event; SendComplete
            // leaves it true and fires nothing.
            var wasInProgress = IsInProgress;
            update(context);

            if (!Equals(wasInProgress, IsInProgress))
            {
                FireStatusChanged(context);
            }
        }

        private void Update(Action<ICadUpdateContext> update)
        {
            // Post-update actions, including queued StatusChanged events, run after the lock is
            // released, so handlers do not run while Lock is held.
            var context = new CadUpdateContext();
            lock (Lock)
            {
                update(context);
            }

            context.RunPostUpdateActions();
        }

        private void FireStatusChanged(ICadUpdateContext context)
        {
            context.FireEventPostUpdate(StatusChanged, this);
        }
    }
}
