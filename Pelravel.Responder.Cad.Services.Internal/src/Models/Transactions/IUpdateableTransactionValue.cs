/*
 * A transaction value that reports whether it has been updated.
 */
namespace Pelravel.Responder.Cad.Services.Internal.Models.Transactions;

public interface IUpdateableTransactionValue
{
    public bool IsUpdated { get; }
}
