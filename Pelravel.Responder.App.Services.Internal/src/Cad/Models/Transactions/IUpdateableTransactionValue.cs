/*
 * Exposes a read-only flag showing whether a transaction value has been updated.
 */
namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Transactions;

public interface IUpdateableTransactionValue
{
    bool IsUpdated { get; }
}
