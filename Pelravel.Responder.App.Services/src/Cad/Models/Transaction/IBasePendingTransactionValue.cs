/*
 * Covariant wrapper that exposes a transaction kind of type T.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Transaction;

public interface IBasePendingTransactionValue<out T>
{
    T TransactionType { get; }
}
