/*
 * Covariant value that reports its transaction type as T.
 */
namespace Pelravel.Responder.Cad.Services.Models.Transaction;

public interface IBasePendingTransactionValue<out T>
{
    T TransactionType { get; }
}
