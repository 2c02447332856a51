/*
 * Adds gateway response tracking to a pending transaction. After the request is sent, the returned
 * correlation id is registered with the responses service, with this transaction as its handler.
 * The registration is dropped on reset, on completion and on error, and a failure routed to
 * HandleCadFailure ends the transaction with that message.
 */
using Pelravel.Responder.Cad.Services.Cad;
using Pelravel.Responder.Cad.Services.Services;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Transactions;

public abstract partial class BasePendingResponseTransaction<TRoot, TValue> : BasePendingTransaction<TRoot, TValue>,
    ICadResponseHandler where TRoot : ICadRootModel
{
    protected BasePendingResponseTransaction(ICadResponsesService responsesService, TRoot root) : base(root)
    {
        _responsesService = responsesService;
    }

    public void NotifyTransactionSendComplete(string correlationId)
    {
        UpdateAndFireStatusChanged(context => { SetTransactionSendCompleteUnsafe(correlationId, context); });
    }

    protected virtual void SetTransactionSendCompleteUnsafe(string correlationId, ICadUpdateContext updateContext)
    {
        base.SetTransactionSendCompleteUnsafe(updateContext);

        _correlationId = correlationId;
        _responsesService.RegisterResponse(_correlationId, this);
    }

    protected override void SetTransactionStartingUnsafe(TValue value, ICadUpdateContext updateContext)
    {
        // Clears any earlier correlation registration before a new run begins, so a restarted
        // transaction does not stay registered under its old id.
        ResetUnsafe();
        base.SetTransactionStartingUnsafe(value, updateContext);
    }

    protected override void ResetUnsafe()
    {
        base.ResetUnsafe();
        UnRegisterResponseUnsafe();
    }

    protected override void SetTransactionUpdateCompleteUnsafe(ICadUpdateContext updateContext)
    {
        if (CanCompleteTransactionUnsafe)
        {
            // Complete transaction if the value is not updateable, or if it is updateable and has been updated
            if (Value is not IUpdateableTransactionValue incidentValue || incidentValue.IsUpdated)
            {
                // For example, a value that implements IUpdateableTransactionValue with IsUpdated
                // false skips this block, so the transaction stays pending and remains registered
                // for further responses.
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
        // Cleared after unregistering, so the stale id is not kept once the registration is gone.
        _correlationId = null;
    }

    public void HandleCadFailure(string message, CancellationToken token)
    {
        NotifyEndTransactionError(message);
    }
}
