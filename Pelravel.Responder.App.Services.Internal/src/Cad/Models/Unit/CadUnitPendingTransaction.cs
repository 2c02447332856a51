/*
 * Tracks a unit transaction that waits for the server's responses. It turns an exception from
 * ending the transaction into a failure result and records that result's message as the
 * transaction's end error.
 */
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Extensions;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Transactions;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;

public class CadUnitPendingTransaction : BasePendingResponseTransaction<ICadCurrentSessionInternal, ICadUnitTransactionValue>, ICadUnitPendingTransaction
{
    public CadUnitPendingTransaction(ICadResponsesService responsesService, ICadCurrentSessionInternal currentSession) 
        : base(responsesService, currentSession)
    {
    }

    /// <summary>
    /// Runs the error change inside UpdateAndFireStatusChanged, so the status-changed notification
    /// follows the state change.
    /// </summary>
    public void NotifyEndTransactionError(Exception ex)
    {
        UpdateAndFireStatusChanged(context => SetEndTransactionErrorUnsafe(ex, context));
    }

    /// <summary>
    /// Overloads the base string version by parameter type. The exception is converted with
    /// ToCadFailureResult, and only its Message reaches the base error state.
    /// </summary>
    private void SetEndTransactionErrorUnsafe(Exception ex, ICadUpdateContext context)
    {
        var result = ex.ToCadFailureResult(false);
        
        base.SetEndTransactionErrorUnsafe(result.Message, context);
    }
}
