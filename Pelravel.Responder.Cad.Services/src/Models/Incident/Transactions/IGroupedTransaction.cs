/*
 * Covariant group of transactions looked up by string id, sharing one progress flag and
 * StatusChanged event for the whole group.
 */
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Cad.Services.Models.Incident.Transactions;

public interface IGroupedTransaction<out TTransaction>
{
    event EventHandler StatusChanged;
    bool IsInProgress { get; }
    
    TTransaction GetTransaction(string id);
    IReadOnlyCollection<TTransaction> GetAllTransactions();
}
