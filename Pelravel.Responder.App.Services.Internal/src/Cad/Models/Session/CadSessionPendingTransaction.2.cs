/*
 * Adds an awaitable outcome to a session transaction through a TaskCompletionSource of CadResult.
 * Every start cancels the previous source and creates a new one, and a reset cancels the current
 * one. Completion, an error message, a converted exception or a server failure each try to set the
 * result. Because only TrySet calls are used, the first outcome wins and later ones are ignored,
 * so the awaiting caller sees exactly one result.
 */
using Pelravel.Responder.App.Services.Cad.Cad;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Extensions;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Transactions;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Session
{
    public partial class CadSessionPendingTransaction<T> : BasePendingResponseTransaction<ICadCurrentSessionInternal, T>
    {
        public CadSessionPendingTransaction(ICadResponsesService responsesService, ICadCurrentSessionInternal cadCurrentSession) : base(
            responsesService, cadCurrentSession)
        {
        }

        /// <summary>
        /// Each start replaces the source, so callers must read Result after starting the
        /// transaction they want to await.
        /// </summary>
        public TaskCompletionSource<CadResult> Result => _taskCompletionSource;

        protected override void ResetUnsafe(ICadUpdateContext updateContext)
        {
            base.ResetUnsafe(updateContext);
            // Cancelling releases anyone still awaiting the run that is being discarded.
            _taskCompletionSource?.TrySetCanceled();
        }

        protected override void SetTransactionStartingUnsafe(T value, ICadUpdateContext updateContext)
        {
            // The base start calls the virtual ResetUnsafe, so the overridden reset above also
            // runs here before the new source is created.
            base.SetTransactionStartingUnsafe(value, updateContext);
            
            _taskCompletionSource?.TrySetCanceled();
            _taskCompletionSource = new TaskCompletionSource<CadResult>();
        }
        
        protected override void SetTransactionUpdateCompleteUnsafe(ICadUpdateContext updateContext)
        {
            if (CanCompleteTransactionUnsafe)
            {
                base.SetTransactionUpdateCompleteUnsafe(updateContext);
                
                // Success is reported as CadResult.Successful once the transaction may complete.
                _taskCompletionSource?.TrySetResult(CadResult.Successful());
            }
        }

        protected override void SetEndTransactionErrorUnsafe(string error, ICadUpdateContext updateContext)
        {
            base.SetEndTransactionErrorUnsafe(error, updateContext);
            _taskCompletionSource?.TrySetResult(CadResult.Failure(error));
        }

        public void NotifyEndTransactionError(Exception ex)
        {
            UpdateAndFireStatusChanged(context => SetEndTransactionErrorUnsafe(ex, context));
        }

        /// <summary>
        /// Builds the failure result from the exception with ToCadFailureResult(true). It calls the
        /// response-base overload directly rather than this class's override, so the awaiting
        /// caller receives this full result instead of a generic Failure built only from the
        /// message.
        /// </summary>
        private void SetEndTransactionErrorUnsafe(Exception ex, ICadUpdateContext updateContext)
        {
            var result = ex.ToCadFailureResult(true);

            base.SetEndTransactionErrorUnsafe(result.Message, updateContext);
            _taskCompletionSource?.TrySetResult(result);
        }

        public override void HandleCadFailure(CadResult result, CancellationToken token)
        {
            // The server's own result is set before the base error path runs, so a later Failure
            // built from its message cannot replace it.
            _taskCompletionSource?.TrySetResult(result);
            base.HandleCadFailure(result, token);
        }
    }
}
