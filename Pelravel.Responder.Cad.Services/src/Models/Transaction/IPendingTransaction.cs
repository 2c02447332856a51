/*
 * Pending transaction status: error, progress, awaiting-update flag and StatusChanged; the generic
 * form adds a covariant Value.
 */
using System;

namespace Pelravel.Responder.Cad.Services.Models.Transaction;

public interface IPendingTransaction
{
    event EventHandler StatusChanged;

    string? Error { get; }
    bool HasError { get; }

    bool IsInProgress { get; }
    bool AwaitingUpdate { get; }

    void NotifyTransactionUpdateComplete();
}

public interface IPendingTransaction<out TValue> : IPendingTransaction
{
    TValue Value { get; }
}
