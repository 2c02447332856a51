/*
 * Pending edit on one incident that carries DTO type T, with a key, summary text, synchronous and
 * asynchronous execution, and cancellation.
 */
using Pelravel.Responder.Cad.Services.Models.Transaction;
using System.Threading.Tasks;

namespace Pelravel.Responder.Cad.Services.Models.Incident.Transactions;

public interface IIncidentEditTransaction<T> : IPendingTransaction<T>
{
    ICadIncident Incident { get; }
    string Key { get; }
    string Summary { get; }
    Task ExecuteAsync(T dto);
    void Execute(T dto);
    void Cancel();
}
