/*
 * A group of same-kind transactions looked up by id, with one in-progress flag and one status
 * event for the whole group.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;

public interface IGroupedTransaction<out TTransaction>
{
    event EventHandler StatusChanged;
    
    bool IsInProgress { get; }
    
    TTransaction GetTransaction(string id);

    IReadOnlyCollection<TTransaction> GetAllTransactions();
}
