/*
 * Status of a pending transaction: error text and flag, progress, and an AwaitingUpdate state
 * paired with NotifyTransactionUpdateComplete. The generic form adds a Value.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Transaction;

public interface IPendingTransaction
{
    event EventHandler StatusChanged;
    
    string Error { get; }
    bool HasError { get; }
    
    bool IsInProgress { get; }
    
    bool AwaitingUpdate { get; }
    void NotifyTransactionUpdateComplete();
}

public interface IPendingTransaction<out TValue> : IPendingTransaction
{
    TValue Value { get; }
}
