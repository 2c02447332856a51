/*
 * Internal side of a pending transaction. It is told when its update completes and can be reset,
 * and both calls take an update context.
 */
using Pelravel.Responder.App.Services.Cad.Models.Transaction;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Transactions;

public interface IPendingTransactionInternal : IPendingTransaction
{
    void NotifyTransactionUpdateComplete(ICadUpdateContext updateContext);

    void Reset(ICadUpdateContext updateContext);
}

public interface IPendingTransactionInternal<out TValue> : IPendingTransactionInternal, IPendingTransaction<TValue>
{
}
