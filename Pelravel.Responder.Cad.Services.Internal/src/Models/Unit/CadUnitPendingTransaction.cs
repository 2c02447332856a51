/*
 * Pending transaction for unit commands, built on the shared response transaction base over the
 * internal current session. It adds a way to record an exception as the error that ended the
 * transaction.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Internal.Models.Extensions;
using Pelravel.Responder.Cad.Services.Internal.Models.Transactions;
using Pelravel.Responder.Cad.Services.Models.Transaction;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.Services;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit;

public class CadUnitPendingTransaction : BasePendingResponseTransaction<ICadCurrentSessionInternal, ICadUnitTransactionValue>, ICadUnitPendingTransaction
{
    public CadUnitPendingTransaction(ICadResponsesService responsesService, ICadCurrentSessionInternal currentSession): base(responsesService, currentSession)
    {
    }

    public void NotifyEndTransactionError(Exception ex)
    {
        // Routes through UpdateAndFireStatusChanged, so the error is set inside the base class's
        // update context and a status change is then raised.
        UpdateAndFireStatusChanged(context => SetEndTransactionErrorUnsafe(ex, context));
    }

    private void SetEndTransactionErrorUnsafe(Exception ex, ICadUpdateContext context)
    {
        // Converts the exception to a CAD failure result and keeps only its message for the base
        // class's string overload.
        var errorMessage = ex.ToCadFailureResult().Message;
        SetEndTransactionErrorUnsafe(errorMessage, context);
    }
}
