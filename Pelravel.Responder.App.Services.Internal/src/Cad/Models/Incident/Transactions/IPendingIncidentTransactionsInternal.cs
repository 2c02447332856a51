/*
 * Internal side of an incident's pending transactions. It is told when incident, comment or
 * report-number updates arrive and can be reset, and each call takes an update context.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident.Transactions;

public interface IPendingIncidentTransactionsInternal : IPendingIncidentTransactions
{
    void NotifyIncidentUpdateReceived(ICadUpdateContext updateContext);

    void NotifyCommentUpdateReceived(ICadUpdateContext updateContext);

    void NotifyGenerateReportNumberUpdateReceived(ICadUpdateContext updateContext);

    void Reset(ICadUpdateContext updateContext);
}
