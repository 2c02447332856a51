/*
 * Internal hooks that mark a pending transaction's update complete or reset it, both within an
 * update context.
 */
using Pelravel.Responder.Cad.Services.Models.Transaction;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Transactions;

public interface IPendingTransactionInternal : IPendingTransaction
{
    void NotifyTransactionUpdateComplete(ICadUpdateContext updateContext);

    void Reset(ICadUpdateContext updateContext);
}
