/*
 * Base class for transaction values that carry a transaction type, set at construction and
 * read-only afterwards.
 */
using Pelravel.Responder.Cad.Services.Models.Transaction;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Transactions
{
    public abstract class BasePendingTransactionValue<T> : IBasePendingTransactionValue<T>
    {
        protected BasePendingTransactionValue(T transactionType)
        {
            TransactionType = transactionType;
        }

        public T TransactionType { get; }
    }
}
