/*
 * Extends a pending transaction so it can follow the server's reply. When the send completes, it
 * stores the correlation id and registers itself with the responses service as that id's handler.
 * A reply or failure can then be routed back to this object. The registration is removed on reset,
 * on a new start, on successful completion and on error. A normal run goes: starting, send
 * complete with a correlation id, then update complete or an error.
 */
using Pelravel.Responder.App.Services.Cad.Cad;
using Pelravel.Responder.App.Services.Cad.Models.Transaction;
using Pelravel.Responder.App.Services.Cad.Services;
using System.Threading;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Transactions
{
    public abstract partial class BasePendingResponseTransaction<TRoot, TValue> : 
        BasePendingTransaction<TRoot, TValue>, 
        ICadResponseHandler
        where TRoot : ICadRootModel
    {
        protected BasePendingResponseTransaction(ICadResponsesService responsesService, TRoot root): base(root)
        {
            _responsesService = responsesService;
        }

        public void NotifyTransactionSendComplete(string correlationId)
        {
            UpdateAndFireStatusChanged(context => SetTransactionSendCompleteUnsafe(correlationId, context));
        }

        protected virtual void SetTransactionSendCompleteUnsafe(string correlationId, ICadUpdateContext updateContext)
        {
            // The base state is updated first, then the id is stored and the handler registered
            // under it.
            base.SetTransactionSendCompleteUnsafe(updateContext);
            _correlationId = correlationId;
            _responsesService.RegisterResponse(_correlationId, this);
        }

        protected override void SetTransactionStartingUnsafe(TValue value, ICadUpdateContext updateContext)
        {
            // The reset runs before starting, so a registration left over from an earlier run is
            // dropped before a new value is tracked.
            ResetUnsafe(updateContext);
            base.SetTransactionStartingUnsafe(value, updateContext);
        }

        protected override void ResetUnsafe(ICadUpdateContext updateContext)
        {
            base.ResetUnsafe(updateContext);
            UnRegisterResponseUnsafe();
        }

        protected override void SetTransactionUpdateCompleteUnsafe(ICadUpdateContext updateContext)
        {
            // Completion needs CanCompleteTransactionUnsafe and either a value that is not an
            // IUpdateableTransactionValue or one whose IsUpdated is true. An updateable value with
            // IsUpdated false leaves the transaction open and still registered.
            if (CanCompleteTransactionUnsafe)
            {
                if (Value is IUpdateableTransactionValue updateableTransactionValue && updateableTransactionValue.IsUpdated ||
                    Value is not IUpdateableTransactionValue)
                {
                    base.SetTransactionUpdateCompleteUnsafe(updateContext);
                    UnRegisterResponseUnsafe();
                }
            }
        }

        protected override void SetEndTransactionErrorUnsafe(string error, ICadUpdateContext updateContext)
        {
            base.SetEndTransactionErrorUnsafe(error, updateContext);
            UnRegisterResponseUnsafe();
        }

        protected void UnRegisterResponseUnsafe()
        {
            _responsesService.UnRegisterResponse(_correlationId);
            // The id is cleared so no stale correlation id carries over into the next run.
            _correlationId = null;
        }

        public virtual void HandleCadFailure(CadResult result, CancellationToken token)
        {
            // A failure reported by the server for this correlation id is routed into the error
            // path using the result's message. The token is not used here.
            NotifyEndTransactionError(result.Message);
        }
    }
}
