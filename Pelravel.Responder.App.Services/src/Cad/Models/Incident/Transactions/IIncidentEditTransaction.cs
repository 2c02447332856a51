/*
 * One incident edit that carries a DTO of type T, tagged with its kind and a summary, runnable
 * synchronously or asynchronously, and cancellable.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident.Notifications;
using Pelravel.Responder.App.Services.Cad.Models.Transaction;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;

public interface IIncidentEditTransaction<T> : IPendingTransaction<T>
{
    ICadIncident Incident { get; }
    IncidentTransactionType TransactionType { get; }
    string TransactionSummary { get; }

    Task ExecuteAsync(T dto);
    void Execute(T dto);

    void Cancel();
}
