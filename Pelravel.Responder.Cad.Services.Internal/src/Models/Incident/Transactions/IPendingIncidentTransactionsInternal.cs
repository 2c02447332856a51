/*
 * Internal side of an incident's pending transactions. It is told when incident, comment or
 * report-number updates arrive, and can reset, each call taking an update context.
 */
using Pelravel.Responder.Cad.Services.Models.Incident.Transactions;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident.Transactions;

public interface IPendingIncidentTransactionsInternal : IPendingIncidentTransactions
{
    /// <summary>
    /// Notify that an incident update for the owning incident was received. If found within any of the existing transactions, will clear that transaction status
    /// </summary>
    void NotifyIncidentUpdateReceived(ICadUpdateContext updateContext);

    void NotifyCommentUpdateReceived(ICadUpdateContext updateContext);

    void NotifyGenerateReportNumberUpdateReceived(ICadUpdateContext updateContext);

    void Reset(ICadUpdateContext updateContext);
}
