/*
 * Adds server-response tracking to a pending transaction. Once a send completes, the transaction
 * stores the returned correlation ID and registers itself as the response handler for that ID.
 * Completion, error and reset unregister it and clear the ID. A start always resets first, so a
 * transaction never keeps a registration from an earlier run. Each state change runs inside
 * UpdateAndFireStatusChanged's update context.
 */
using Pelravel.Responder.App.Services.Cad.Cad;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Extensions;
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Transactions;

public abstract partial class BasePendingResponseTransaction<TRoot, TValue> : BasePendingTransaction<TRoot, TValue>, ICadResponseHandler
    where TRoot : IRootModel
{
    private readonly ICadResponsesService _responsesService;
    private string? _correlationId;
    protected BasePendingResponseTransaction(ICadResponsesService responsesService, TRoot root) : base(root)
    {
        _responsesService = responsesService;
    }
    
    public void NotifyTransactionSendComplete(string correlationId)
    {
        UpdateAndFireStatusChanged(context => SetTransactionSendCompleteUnsafe(correlationId, context));
    }
    
    protected virtual void SetTransactionSendCompleteUnsafe(string correlationId, ICadUpdateContext updateContext)
    {
        base.SetTransactionSendCompleteUnsafe(updateContext);
        
        // The ID is stored before registering, because the unregister step later reads the same
        // field to remove this handler.
        _correlationId = correlationId;
        
        // Register this transaction with the response service so we can monitor when responses are received
        _responsesService.RegisterResponse(_correlationId, this);
    }
    
    protected override void SetTransactionStartingUnsafe(TValue value, ICadUpdateContext updateContext)
    {
        // Reset runs before the base start so that any registration left from a previous send is
        // removed. Because ResetUnsafe is virtual, subclass resets such as cancelling awaiters run
        // as well.
        ResetUnsafe(updateContext);
        
        base.SetTransactionStartingUnsafe(value, updateContext);
    }
    
    protected override void ResetUnsafe(ICadUpdateContext updateContext)
    {
        base.ResetUnsafe(updateContext);
        // Clears the correlation ID after unregistering, so a later register or unregister works
        // from a fresh state.
        UnRegisterResponseUnsafe();
    }
    
    protected override void SetTransactionUpdateCompleteUnsafe(ICadUpdateContext updateContext)
    {
        if (CanCompleteTransactionUnsafe)
        {
            // If the value supports updates, the transaction should only complete when the final update has been received,
            // otherwise we are waiting on an 'Updated' response to complete the transaction...
            if (Value is not IUpdateableTransactionValue value || value.IsUpdated || Value is not IUpdateableTransactionValue)
            {
                // For example, if an updateable value has IsUpdated false, this branch is skipped
                // and the transaction stays registered until a response arrives with IsUpdated
                // true. A non-updateable value completes on its first update.
                base.SetTransactionUpdateCompleteUnsafe(updateContext);
                UnRegisterResponseUnsafe();
            }
        }
    }
    
    protected override void SetEndTransactionErrorUnsafe(string error, ICadUpdateContext updateContext)
    {
        base.SetEndTransactionErrorUnsafe(error, updateContext);
        // Unregistering on error means responses arriving later under the old correlation ID are
        // no longer routed to this transaction.
        UnRegisterResponseUnsafe();
    }

    protected void UnRegisterResponseUnsafe()
    {
        // Unregister this transaction with the response service.
        _responsesService.UnRegisterResponse(_correlationId);
        // Leaves the transaction with no ID until the next NotifyTransactionSendComplete supplies
        // one.
        _correlationId = null;
    }

    public virtual void HandleCadFailure(CadResult result, CancellationToken token)
    {
        // Only the message is kept from the failure result. Virtual, so subclasses can capture the
        // full result before this runs.
        NotifyEndTransactionError(result.Message);
    }
}
