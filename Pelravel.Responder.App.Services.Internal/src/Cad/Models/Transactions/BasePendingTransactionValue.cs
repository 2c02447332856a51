/*
 * Base for pending transaction values, recording once, at construction, which kind of transaction
 * the value belongs to.
 */
using Pelravel.Responder.App.Services.Cad.Models.Transaction;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Transactions;

public abstract class BasePendingTransactionValue<T> : IBasePendingTransactionValue<T>
{
    protected BasePendingTransactionValue(T transactionType)
    {
        TransactionType = transactionType;
    }

    public T TransactionType { get; }
}
